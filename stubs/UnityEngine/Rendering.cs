// Engine stand-in (UnityEngine): rendering data (renderers, materials, textures, cameras, lights, text, particles, meshes, fog, gizmos); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
	public enum FogMode { Linear = 1, ExponentialSquared = 3 }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		Shader() { }
		/// <summary>
		/// Unity returns null for a shader it cannot find; this stub makes and caches a Shader for
		/// any name, so Find never gives null here.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out Shader s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		public Shader shader { get; set; }

		internal Material() { colors["_Color"] = Color.white; textures["_MainTex"] = null; }
		public Material(Shader shader) : this() { this.shader = shader; }
		public Material(Material source)
		{
			name = source.name; shader = source.shader;
			foreach (var p in source.colors) colors[p.Key] = p.Value;
			foreach (var p in source.floats) floats[p.Key] = p.Value;
			foreach (var p in source.textures) textures[p.Key] = p.Value;
			foreach (var p in source.offsets) offsets[p.Key] = p.Value;
			foreach (var p in source.scales) scales[p.Key] = p.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0); }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float f) ? f : 0f; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; if (!textures.ContainsKey(propertyName)) textures[propertyName] = null; }
		public Vector2 GetTextureScale(string propertyName) { return scales.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.one; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; if (!textures.ContainsKey(propertyName)) textures[propertyName] = null; }
	}

	public class Renderer : Component
	{
		bool _enabled = true;
		Material[] mats = new Material[0];
		[NonSerialized] List<Material> owned = new List<Material>();

		public bool enabled { get { return _enabled; } set { _enabled = value; } }

		// Reading material (or materials) gives this renderer its own copy of a shared material, once.
		Material Own(int i)
		{
			Material m = mats[i];
			if (m == null) m = new Material { name = "Default-Material (Instance)" };
			else if (owned.Contains(m)) return m;
			else m = new Material(m) { name = m.name + " (Instance)" };
			owned.Add(m);
			return mats[i] = m;
		}
		public Material material
		{
			get { if (mats.Length == 0) mats = new Material[1]; return Own(0); }
			set { sharedMaterial = value; }
		}
		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class LineRenderer : Renderer
	{
		Vector3[] points = { Vector3.zero, new Vector3(0, 0, 1) };
		public bool useWorldSpace { get; set; } = true;

		public int positionCount { get { return points.Length; } set { SetVertexCount(value); } }
		public void SetVertexCount(int count) { Array.Resize(ref points, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= points.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
			else points[index] = position;
		}
		public Vector3 GetPosition(int index) { return points[index]; }
	}

	public class Texture : Object
	{
		int w, h;
		protected Texture() { }
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
	}

	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			base.width = width; base.height = height;
			pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
		}
		public override int width { get { return base.width; } set { Resize(value, height); } }
		public override int height { get { return base.height; } set { Resize(width, value); } }
		public bool Resize(int width, int height)
		{
			base.width = width; base.height = height;
			pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
			return true;
		}

		public void SetPixels(Color[] colors)
		{
			if (colors.Length < pixels.Length) { Debug.LogError("SetPixels: array size must be at least width*height"); return; }
			Array.Copy(colors, pixels, pixels.Length);
		}
		/// <summary>
		/// Apply does nothing in this stub, whereas Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float nearClipPlane { get; set; } = 0.3f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		public Rect pixelRect
		{
			get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		public float aspect { get { Rect r = pixelRect; return r.height > 0 ? r.width / r.height : 1f; } }

		public static Camera main
		{
			get
			{
				foreach (Camera c in Engine.Active<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}

		/// <summary>
		/// Render draws nothing in this stub, unlike Unity, which renders the camera's view when
		/// called.
		/// </summary>
		public void Render() { }

		// Viewport space: (0,0) bottom-left, (1,1) top-right of the camera's rect; z = distance along the camera forward.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3((l.x / (l.z * tan * aspect) + 1f) * 0.5f, (l.y / (l.z * tan) + 1f) * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), z = position.z;
			var l = new Vector3((position.x * 2f - 1f) * tan * aspect * z, (position.y * 2f - 1f) * tan * z, z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public sealed class Light : Behaviour { }

	public sealed class Font : Object
	{
		public Font() { }
	}

	public sealed class TextMesh : Component
	{
		string _text = "";
		public string text { get { return _text; } set { _text = value ?? ""; } }
	}

	public class GUIElement : Behaviour { }

	public sealed class GUIText : GUIElement
	{
		string _text = "";
		public string text { get { return _text; } set { _text = value ?? ""; } }
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}

	// Play state and a simple timeline: playing from Play until Stop (or duration plus startLifetime when not looping);
	// time comes from Time.time.
	public sealed class ParticleSystem : Component
	{
		int state;                          // 0 stopped, 1 playing
		float playAt;
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;

		public float time { get { return Time.time - playAt; } }
		public bool isPlaying { get { return state == 1 && (loop || time < duration + startLifetime); } }

		public void Play() { Play(true); }
		/// <summary>
		/// withChildren is ignored here (and in Stop), whereas Unity applies the call to child
		/// particle systems too.
		/// </summary>
		public void Play(bool withChildren)
		{
			if (!isPlaying) { state = 1; playAt = Time.time; }
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { state = 0; }
		public void Clear() { Clear(true); }
		/// <summary>
		/// Clear removes nothing in this stub; Unity deletes the particles alive in the system.
		/// </summary>
		public void Clear(bool withChildren) { }
	}

	public sealed class Mesh : Object
	{
		public Mesh() { }
		public Bounds bounds { get; set; }
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;
		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
	}

	public sealed class RenderSettings
	{
		static RenderSettings() { Reset(); Engine.Resetting += Reset; }
		static void Reset()
		{
			fog = false; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogDensity = 0.01f; fogMode = FogMode.ExponentialSquared;
			fogStartDistance = 0f; fogEndDistance = 300f;
		}
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static FogMode fogMode { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>
		/// These Gizmos calls draw nothing in this stub, while Unity draws them in the editor Scene
		/// view during gizmo callbacks.
		/// </summary>
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawRay(Ray r) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}

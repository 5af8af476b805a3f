// Engine stand-in (UnityEngine): rendering data (renderers, materials, textures, cameras, lights, text, particles, meshes, fog, gizmos); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		Shader() { }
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
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string propertyName)
		{
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : new Color(0, 0, 0, 0); }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public float GetFloat(string propertyName) { return floats.TryGetValue(propertyName, out float f) ? f : 0f; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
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
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;

		public int positionCount { get { return points.Length; } set { SetVertexCount(value); } }
		public void SetVertexCount(int count) { Array.Resize(ref points, Math.Max(0, count)); }
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= points.Length) Debug.LogError("LineRenderer.SetPosition index out of bounds!");
			else points[index] = position;
		}
		public Vector3 GetPosition(int index) { return points[index]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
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
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			base.width = width; base.height = height; this.format = format;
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

		int Index(int x, int y)
		{
			int w = Math.Max(1, width), h = Math.Max(1, height);
			return ((y % h + h) % h) * w + (x % w + w) % w;
		}
		public Color GetPixel(int x, int y) { return pixels.Length == 0 ? Color.clear : pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color) { if (pixels.Length > 0) pixels[Index(x, y)] = color; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors)
		{
			if (colors.Length < pixels.Length) { Debug.LogError("SetPixels: array size must be at least width*height"); return; }
			Array.Copy(colors, pixels, pixels.Length);
		}
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(49 / 255f, 77 / 255f, 121 / 255f, 5 / 255f);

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
		public static Camera[] allCameras { get { return Engine.Active<Camera>().FindAll(c => c.enabled).ToArray(); } }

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
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
		public float spotAngle { get; set; } = 30f;
	}

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public sealed class TextMesh : Component
	{
		string _text = "";
		public string text { get { return _text; } set { _text = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; }
	}

	public class GUIElement : Behaviour { }

	public sealed class GUIText : GUIElement
	{
		string _text = "";
		Material mat;
		public string text { get { return _text; } set { _text = value ?? ""; } }
		public Material material { get { return mat ?? (mat = new Material { name = "Font Material" }); } set { mat = value; } }
		public Color color { get { return material.color; } set { material.color = value; } }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public Vector2 pixelOffset { get; set; }
		public TextAnchor anchor { get; set; }
		internal override void OnCloned() { if (mat != null) mat = new Material(mat); }
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
	}

	// Play state and a simple timeline: continuous emission at emissionRate from Play until Stop (or duration when not looping),
	// particles living startLifetime seconds; time comes from Time.time.
	public sealed class ParticleSystem : Component
	{
		int state;                          // 0 stopped, 1 playing, 2 paused
		float playAt, pauseAt, pausedFor, stopAt, clearAt;
		List<Vector2> bursts = new List<Vector2>();   // (time, count) of Emit calls
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float emissionRate { get; set; } = 10f;
		public float startLifetime { get; set; } = 5f;

		public float time { get { return (state == 2 ? pauseAt : Time.time) - playAt - pausedFor; } }
		public bool isPlaying { get { return state == 1 && (loop || time < duration + startLifetime); } }
		public bool isPaused { get { return state == 2; } }
		public bool isStopped { get { return state == 0 || (state == 1 && !isPlaying); } }
		public int particleCount
		{
			get
			{
				float t = time, end = Math.Min(stopAt, loop ? float.PositiveInfinity : duration);
				float lo = Math.Max(clearAt, t - startLifetime), hi = Math.Min(t, end);
				int n = hi > lo ? (int)(emissionRate * (hi - lo)) : 0;
				foreach (Vector2 b in bursts) if (b.x >= clearAt && t - b.x < startLifetime) n += (int)b.y;
				return n;
			}
		}

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			if (state == 2) { pausedFor += Time.time - pauseAt; state = 1; }
			else if (!isPlaying) { state = 1; playAt = Time.time; pausedFor = 0; clearAt = 0; stopAt = float.PositiveInfinity; bursts.Clear(); }
		}
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren)
		{
			if (state == 0) return;
			if (state == 2) { pausedFor += Time.time - pauseAt; }
			stopAt = Math.Min(stopAt, time); state = 0;
		}
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { if (state == 1) { pauseAt = Time.time; state = 2; } }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { clearAt = time; bursts.Clear(); }
		public void Emit(int count) { bursts.Add(new Vector2(time, count)); }
	}

	public sealed class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		int[] tris = new int[0];
		public Mesh() { }
		internal Mesh(Mesh source) { name = source.name + " Instance"; verts = (Vector3[])source.verts.Clone(); tris = (int[])source.tris.Clone(); bounds = source.bounds; }
		public Bounds bounds { get; set; }
		public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); } }
		public int vertexCount { get { return verts.Length; } }
		public int[] triangles { get { return (int[])tris.Clone(); } set { tris = value == null ? new int[0] : (int[])value.Clone(); } }
		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(verts[0], Vector3.zero);
			foreach (Vector3 v in verts) b.Encapsulate(v);
			bounds = b;
		}
		public void Clear() { verts = new Vector3[0]; tris = new int[0]; bounds = new Bounds(); }
	}

	public sealed class MeshFilter : Component
	{
		Mesh shared;
		[NonSerialized] Mesh own;
		public Mesh sharedMesh { get { return shared; } set { shared = value; } }
		public Mesh mesh
		{
			get
			{
				if (shared == null) shared = own = new Mesh();
				else if (!ReferenceEquals(shared, own)) shared = own = new Mesh(shared);
				return shared;
			}
			set { shared = value; }
		}
	}

	public sealed class RenderSettings
	{
		static RenderSettings() { Reset(); Engine.Resetting += Reset; }
		static void Reset()
		{
			fog = false; fogColor = new Color(0.5f, 0.5f, 0.5f, 1f); fogDensity = 0.01f; fogMode = FogMode.ExponentialSquared;
			fogStartDistance = 0f; fogEndDistance = 300f; ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
		}
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static FogMode fogMode { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Color ambientLight { get; set; }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawRay(Ray r) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}

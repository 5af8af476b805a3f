// Engine stand-in (UnityEngine): immediate-mode GUI and GUILayout; controls are laid out and recorded per frame, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Records immediate-mode GUI controls instead of drawing them. Each GUI or GUILayout call
	/// appends a Drawn entry with its screen rect. Host code then reads drawn, texts or RectOf to
	/// find a control, and uses MousePositionOf to aim a simulated click at it. Groups and windows
	/// push a clip whose offset shifts every later rect. GUILayout keeps a stack of placement
	/// groups that is cut back along with those clips. BeginFrame clears the record, and EndFrame
	/// reports groups left unbalanced.
	/// </summary>
	[Serializable]
	public class GUIStyle
	{
		public string name = "";

		public GUIStyle() { }
		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}

	public sealed class GUISkin : Object { }

	public class GUI
	{
		public delegate void WindowFunction(int id);

		// One control drawn this frame: kind ("Label", "Box", "Button", "Toggle", "Window"), its screen rect (y down), text, image, toggle value.
		public sealed class Drawn
		{
			public string kind, text;
			public Rect rect;
			public Texture image;
			public bool on;
			public override string ToString() { return kind + " '" + text + "' " + rect; }
		}

		struct Clip { public Vector2 offset; public Rect rect; public int layout; }
		static readonly List<Drawn> list = new List<Drawn>();
		static readonly List<Clip> clips = new List<Clip>();
		static GUISkin defaultSkin, current;
		static int clickFrame = -1;

		public static GUISkin skin
		{
			get { return current == null ? (current = DefaultSkin) : current; }
			set { current = value == null ? DefaultSkin : value; }
		}
		static GUISkin DefaultSkin { get { return defaultSkin == null ? (defaultSkin = new GUISkin { name = "Default Skin" }) : defaultSkin; } }
		public static Color color { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;

		// Host side: the controls drawn in the current (or last finished) frame.
		public static IList<Drawn> drawn { get { return list.AsReadOnly(); } }
		public static string[] texts { get { return list.ConvertAll(d => d.text).ToArray(); } }
		public static Rect RectOf(string text)
		{
			foreach (Drawn d in list) if (d.text == text) return d.rect;
			throw new KeyNotFoundException("No GUI control with text '" + text + "' was drawn this frame");
		}
		// The centre of that control as an Input.mousePosition (y up from the bottom).
		public static Vector3 MousePositionOf(string text)
		{
			Vector2 c = RectOf(text).center;
			return new Vector3(c.x, Screen.height - c.y, 0);
		}

		internal static void BeginFrame() { list.Clear(); clickFrame = -1; BeginScript(); }
		internal static void EndFrame() { if (clips.Count > 0) Debug.LogError("GUI Error: You are pushing more GUIClips than you are popping. Make sure they are balanced"); clips.Clear(); }
		// Resets the per-script state (groups, layout, skin, colours); the core may call it before each OnGUI.
		internal static void BeginScript()
		{
			clips.Clear(); GUILayout.Reset(0);
			current = null; color = Color.white; enabled = true;
		}

		static Vector2 Offset { get { return clips.Count > 0 ? clips[clips.Count - 1].offset : Vector2.zero; } }
		static Rect ToScreen(Rect r) { Vector2 o = Offset; return new Rect(r.x + o.x, r.y + o.y, r.width, r.height); }
		static Drawn Add(string kind, Rect position, string text, Texture image)
		{
			var d = new Drawn { kind = kind, rect = ToScreen(position), text = text ?? "", image = image };
			list.Add(d);
			return d;
		}
		// A left release over the control (and inside every enclosing group) clicks it; one control takes each release.
		static bool Clicked(Rect screenRect)
		{
			// In Unity a button reacts only when the press also began on it. Here any left release
			// over the control counts, wherever the press started, and only the first such control
			// in the frame takes it.
			if (!enabled || clickFrame == Time.frameCount || !Input.GetMouseButtonUp(0)) return false;
			Vector3 m = Input.mousePosition;
			var p = new Vector2(m.x, Screen.height - m.y);
			if (!screenRect.Contains(p)) return false;
			if (clips.Count > 0 && !clips[clips.Count - 1].rect.Contains(p)) return false;
			clickFrame = Time.frameCount;
			return true;
		}

		internal static void Push(Rect position)
		{
			Rect r = ToScreen(position);
			if (clips.Count > 0)
			{
				Rect c = clips[clips.Count - 1].rect;
				r = Rect.MinMaxRect(Math.Max(r.xMin, c.xMin), Math.Max(r.yMin, c.yMin), Math.Min(r.xMax, c.xMax), Math.Min(r.yMax, c.yMax));
			}
			clips.Add(new Clip { offset = ToScreen(position).position, rect = r, layout = GUILayout.Depth });
			GUILayout.PushRoot();
		}
		static void Pop()
		{
			if (clips.Count == 0) { Debug.LogError("GUI Error: You are popping more GUIClips than you are pushing. Make sure they are balanced"); return; }
			GUILayout.Reset(clips[clips.Count - 1].layout);
			clips.RemoveAt(clips.Count - 1);
		}

		public static void BeginGroup(Rect position) { Push(position); }
		public static void EndGroup() { Pop(); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Add("Window", clientRect, text, null);
			Push(clientRect);
			int n = clips.Count;
			try { func(id); }
			finally { while (clips.Count >= n) Pop(); }
			return clientRect;
		}

		public static void Label(Rect position, string text) { Add("Label", position, text, null); }
		public static void Box(Rect position, string text) { Add("Box", position, text, null); }

		public static bool Button(Rect position, string text) { return Clicked(Add("Button", position, text, null).rect); }
		public static bool Button(Rect position, Texture image) { return Clicked(Add("Button", position, "", image).rect); }
		/// <summary>
		/// The style is ignored here, unlike Unity, which sizes and draws the button with it.
		/// </summary>
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(Add("Button", position, text, null).rect); }

		public static bool Toggle(Rect position, bool value, string text) { return Toggle(position, value, text, null); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style)
		{
			Drawn d = Add("Toggle", position, text, null);
			if (Clicked(d.rect)) value = !value;
			d.on = value;
			return value;
		}
	}

	public sealed class GUILayoutOption { }

	// Simple layout: controls stack from the top left of the current group (in a row inside a horizontal),
	// 4 px apart; a text control is 8 px per character + 8 wide and 16 px per line + 4 high.
	public class GUILayout
	{
		class Group { public bool horizontal; public float x0, y0, x, y, w, h; }
		static readonly List<Group> stack = new List<Group>();
		const float Spacing = 4f;

		internal static int Depth { get { return stack.Count; } }
		internal static void Reset(int depth) { if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth); }
		internal static void PushRoot() { stack.Add(new Group()); }

		static Group Top
		{
			get
			{
				if (stack.Count == 0) stack.Add(new Group());
				return stack[stack.Count - 1];
			}
		}

		static Rect Place(float w, float h)
		{
			Group g = Top;
			var r = new Rect(g.horizontal ? g.x : g.x0, g.horizontal ? g.y0 : g.y, w, h);
			if (g.horizontal) g.x += w + Spacing; else g.y += h + Spacing;
			g.w = Math.Max(g.w, r.xMax - g.x0);
			g.h = Math.Max(g.h, r.yMax - g.y0);
			return r;
		}
		static Rect PlaceText(string text)
		{
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return Place(8f * longest + 8f, 16f * lines.Length + 4f);
		}

		static void Begin(bool horizontal)
		{
			Group p = Top;
			float x = p.horizontal ? p.x : p.x0, y = p.horizontal ? p.y0 : p.y;
			stack.Add(new Group { horizontal = horizontal, x0 = x, y0 = y, x = x, y = y });
		}
		static void End()
		{
			if (stack.Count < 2) { Debug.LogError("GUILayout: End called without a matching Begin"); return; }
			Group g = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			Place(g.w, g.h);
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true); }
		public static void EndHorizontal() { End(); }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(PlaceText(text), text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(PlaceText(text), text); }
	}
}

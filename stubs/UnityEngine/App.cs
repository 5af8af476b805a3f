// Engine stand-in (UnityEngine): time, input set by the host, application and levels, player prefs, screen, quality and the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public static class Time
	{
		static float scaledDelta, fixedStep = 0.02f, scale = 1f;
		static bool inFixed;
		public static float time { get; private set; }
		public static float fixedTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		/// <summary>
		/// This advances only by the frame times the host passes to BeginFrame, while Unity's value
		/// follows the wall clock.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float deltaTime { get { return inFixed ? fixedStep : scaledDelta; } }
		public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value; } }
		public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }

		internal static void Reset()
		{
			time = fixedTime = unscaledDeltaTime = realtimeSinceStartup = scaledDelta = 0;
			frameCount = 0; fixedStep = 0.02f; scale = 1f; inFixed = false;
		}
		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			scaledDelta = dt * scale;
			time += scaledDelta;
		}
		internal static void BeginFixed() { inFixed = true; fixedTime += fixedStep; }
		internal static void EndFixed() { inFixed = false; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>The device state is set by the host between frames; Down and Up hold for the frame of the change.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> now = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly List<Touch> touchList = new List<Touch>();
		public static Vector3 mousePosition { get; private set; }

		internal static void Reset() { now.Clear(); before.Clear(); axes.Clear(); touchList.Clear(); mousePosition = Vector3.zero; }
		internal static void EndFrame()
		{
			before.Clear(); before.UnionWith(now);
			axes.Remove("Mouse X"); axes.Remove("Mouse Y"); axes.Remove("Mouse ScrollWheel");
			touchList.Clear();
		}

		// host side
		public static void SetKey(KeyCode key, bool down) { if (down) now.Add(key); else now.Remove(key); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }
		/// <summary>Overrides an axis; the mouse axes hold for one frame, the others until set again.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetTouches(params Touch[] touches) { touchList.Clear(); touchList.AddRange(touches); }

		// script side
		public static bool GetKey(KeyCode key) { return now.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return now.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !now.Contains(key) && before.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKeyDown { get { foreach (KeyCode k in now) if (!before.Contains(k)) return true; return false; } }

		/// <summary>
		/// Key axes jump straight to 0 or 1, while Unity's default Horizontal and Vertical ramp by
		/// their gravity and sensitivity. Unity also reports an error for an axis name it does not
		/// know, where any other name gives 0 here.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (axes.TryGetValue(axisName, out float v)) return v;
			switch (axisName)
			{
				case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
				case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
				case "Jump": return GetKey(KeyCode.Space) ? 1 : 0;
				case "Fire1": return GetKey(KeyCode.Mouse0) || GetKey(KeyCode.LeftControl) ? 1 : 0;
				default: return 0;
			}
		}
		static float Pair(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1 : 0; }

		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5,
		WiiPlayer = 6, WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, NaCl = 12, LinuxPlayer = 13, FlashPlayer = 15
	}

	public static class Application
	{
		static int pendingLevel = -1;
		static string pendingName;
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; }
		/// <summary>
		/// These are fixed here (not the editor, always playing, always LinuxPlayer), while Unity
		/// reports the actual runtime.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
		/// <summary>Every address OpenURL was asked to open, in order (nothing is opened).</summary>
		public static readonly List<string> openedURLs = new List<string>();

		internal static void Reset() { loadedLevel = 0; loadedLevelName = ""; pendingLevel = -1; pendingName = null; openedURLs.Clear(); }

		public static void LoadLevel(int index)
		{
			// With no levels registered, any index of 0 or more is accepted, and the level name
			// becomes the index as text. Unity rejects an index that is not in the build settings.
			if (index < 0 || (Engine.levels.Count > 0 && index >= Engine.levels.Count))
			{
				Debug.LogError("Level '" + index + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLevel = index;
			pendingName = index < Engine.levels.Count ? Engine.levels[index] : index.ToString();
		}
		public static void LoadLevel(string name)
		{
			int index = Engine.levels.IndexOf(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			LoadLevel(index);
		}

		internal static void ProcessLoad()
		{
			if (pendingLevel < 0) return;
			int index = pendingLevel; string name = pendingName;
			pendingLevel = -1;
			Engine.DestroyScene();
			loadedLevel = index; loadedLevelName = name;
			Engine.LevelLoaded(index, name);
		}

		public static void Quit()
		{
			Engine.SendToAll("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
			Engine.quitRequested = true;
		}

		public static void OpenURL(string url) { openedURLs.Add(url); }

		/// <summary>Nothing is rendered, so the screenshot is a blank (black) PNG of the screen size.</summary>
		public static void CaptureScreenshot(string filename, int superSize)
		{
			int k = Mathf.Max(1, superSize), w = Screen.width * k, h = Screen.height * k;
			string dir = Path.GetDirectoryName(Path.GetFullPath(filename));
			Directory.CreateDirectory(dir);
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[1 + w * 3];
				for (int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			using (var file = new FileStream(filename, FileMode.Create))
			{
				file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
				var header = new byte[13];
				BigEndian(header, 0, (uint)w); BigEndian(header, 4, (uint)h);
				header[8] = 8; header[9] = 2;
				Chunk(file, "IHDR", header);
				Chunk(file, "IDAT", raw.ToArray());
				Chunk(file, "IEND", new byte[0]);
			}
		}
		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var buf = new byte[12 + data.Length];
			BigEndian(buf, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++) buf[4 + i] = (byte)type[i];
			Array.Copy(data, 0, buf, 8, data.Length);
			uint crc = 0xffffffff;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= buf[i];
				for (int j = 0; j < 8; j++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
			}
			BigEndian(buf, 8 + data.Length, ~crc);
			s.Write(buf, 0, buf.Length);
		}
	}

	/// <summary>Kept in a file (PlayerPrefs.path), written on every change, so values survive a restart of the host.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						if (p[1] == "i") values[p[0]] = int.Parse(v);
						else if (p[1] == "f") values[p[0]] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
						else values[p[0]] = v;
					}
				return values;
			}
		}

		/// <summary>Reads the file again, as a new start of the program would.</summary>
		public static void Reload() { values = null; }

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
				lines.Add(kv.Key.Replace('\t', ' ') + "\t" + type + "\t" + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(path, lines);
		}

		static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		/// <summary>
		/// Unity, unlike here, keeps changes in memory and writes them only on Save or when the
		/// application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { values = new Dictionary<string, object>(); Save(); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		static int pendingW = -1, pendingH;
		static bool pendingFull;
		static readonly Resolution[] list =
		{
			new Resolution { width = 640, height = 480 },
			new Resolution { width = 800, height = 600 },
			new Resolution { width = 1024, height = 768 },
			new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1920, height = 1080 },
		};
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; }
		public static Resolution[] resolutions { get { return (Resolution[])list.Clone(); } }
		// Fullscreen reports the mode set; windowed, the desktop's (the largest listed).
		public static Resolution currentResolution { get { return fullScreen ? new Resolution { width = width, height = height } : list[list.Length - 1]; } }

		internal static void Reset() { width = 1280; height = 720; fullScreen = false; lockCursor = false; showCursor = true; pendingW = -1; }
		static Screen() { Reset(); }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			pendingW = width; pendingH = height; pendingFull = fullscreen;
		}
		internal static void ApplyPending()
		{
			if (pendingW < 0) return;
			width = pendingW; height = pendingH; fullScreen = pendingFull;
			pendingW = -1;
		}
	}

	public static class QualitySettings
	{
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;
		public static string[] names { get { return (string[])levelNames.Clone(); } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
		/// <summary>
		/// applyExpensiveChanges is ignored here. In Unity, it decides whether costly changes such
		/// as anti-aliasing are applied at once.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Mathf.Clamp(index, 0, levelNames.Length - 1); }
		internal static void Reset() { level = 3; }
	}

	public static class Debug
	{
		static void Write(string prefix, object message)
		{
			string line = prefix + (message == null ? "Null" : message.ToString());
			Engine.log.Add(line);
			if (Engine.output != null) Engine.output(line);
		}
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		/// <summary>
		/// The context is ignored here, while Unity uses it to link the message to that object in
		/// the editor.
		/// </summary>
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		/// <summary>
		/// These draw nothing, while Unity draws the lines in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}

// Engine stand-in (UnityEngine): the host entry and the frame loop, object registry, messages, cloning and serializer defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the host (a test or the example program) calls to run the scene: it steps frames.</summary>
	public static class Engine
	{
		static readonly List<GameObject> all = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Inv> invokes = new List<Inv>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static float fixedAccumulator;
		static bool inEndOfFrame;

		class Inv { public MonoBehaviour owner; public string name; public float time, rate; }

		/// <summary>Level names by build index; LoadLevel(string) looks names up here.</summary>
		public static readonly List<string> levels = new List<string>();
		/// <summary>Called after a level load has cleared the scene, with the new index and name, so the host can build it.</summary>
		public static event Action<int, string> LevelLoading;
		/// <summary>Every message logged since the last Reset.</summary>
		public static readonly List<string> log = new List<string>();
		/// <summary>Exceptions thrown by scripts since the last Reset (Unity logs them and goes on).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();
		/// <summary>Where log lines go besides the list; null keeps them quiet.</summary>
		public static Action<string> output = Console.WriteLine;
		public static bool quitRequested { get; internal set; }
		public static event Action Resetting;

		/// <summary>Ends the running scene (its objects get OnDisable and OnDestroy) and starts a fresh world.</summary>
		public static void Reset()
		{
			foreach (GameObject go in all.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			all.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
			log.Clear(); exceptions.Clear(); levels.Clear(); LevelLoading = null;
			fixedAccumulator = 0; quitRequested = false;
			Time.Reset(); Input.Reset(); Screen.Reset(); Application.Reset(); QualitySettings.Reset(); PlayerPrefs.DeleteAll();
			if (Resetting != null) Resetting();
		}

		public static GameObject MakePrefab(GameObject go)
		{
			var before = ActivityOf(go);
			go.prefab = true;
			ActivityChanged(before);
			return go;
		}

		public static void Run(float seconds, float dt = 1f / 60f)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / dt));
			for (int i = 0; i < frames && !quitRequested; i++) Step(dt);
		}

		public static void Step(float dt = 1f / 60f)
		{
			Time.BeginFrame(dt);
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f && Time.timeScale > 0)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.BeginFixed();
				CallAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				ResumeCoroutines(2);
				Time.EndFixed();
			}
			Physics.UpdateMouse();
			CallAll("Update");
			ResumeCoroutines(0);
			RunInvokes();
			Animation.UpdateAll(Time.deltaTime);
			AudioSource.UpdateAll(Time.unscaledDeltaTime);
			CallAll("LateUpdate");
			GUI.BeginFrame();
			// OnGUI runs once per script per frame here, while Unity calls it at least twice a
			// frame, for the layout and repaint events, and again for each input event.
			CallAll("OnGUI", GUI.BeginScript);
			GUI.EndFrame();
			inEndOfFrame = true;
			ResumeCoroutines(3);
			inEndOfFrame = false;
			Screen.ApplyPending();
			RunDestroys();
			Input.EndFrame();
			Application.ProcessLoad();
		}

		// ---- registry ----
		internal static void Register(GameObject go) { all.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in all.ToArray())
				if (!go.destroyed && go.activeInHierarchy && !go.isPrefab) yield return go;
		}

		internal static List<T> Active<T>() where T : Component
		{
			var list = new List<T>();
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components) if (!c.destroyed && c is T t) list.Add(t);
			return list;
		}

		static bool Live(Component c) { return !c.destroyed && c.gameObject.activeInHierarchy && !c.gameObject.isPrefab; }

		// ---- activation and callbacks ----
		internal static List<KeyValuePair<MonoBehaviour, bool>> ActivityOf(GameObject go)
		{
			var list = new List<KeyValuePair<MonoBehaviour, bool>>();
			foreach (Transform t in go.transform.AllBelow())
				foreach (Component c in t.gameObject.components)
					if (c is MonoBehaviour mb) list.Add(new KeyValuePair<MonoBehaviour, bool>(mb, Live(mb)));
			return list;
		}

		internal static void ActivityChanged(List<KeyValuePair<MonoBehaviour, bool>> before)
		{
			foreach (var pair in before)
			{
				MonoBehaviour mb = pair.Key;
				bool now = Live(mb);
				if (now == pair.Value) continue;
				if (now)
				{
					if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
					if (mb.enabled && Live(mb)) Call(mb, "OnEnable");
				}
				else
				{
					if (mb.enabled && mb.awoken) Call(mb, "OnDisable");
					StopCoroutines(mb, null);
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb && Live(mb))
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.enabled && Live(mb)) Call(mb, "OnEnable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !Live(mb)) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
		}

		static void RunStarts()
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.started && mb.enabled && Live(mb))
					{
						mb.started = true;
						Call(mb, "Start");
					}
		}

		static void CallAll(string method, Action before = null)
		{
			foreach (GameObject go in SceneObjects())
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || !mb.started || !mb.enabled || !Live(mb)) continue;
					MethodInfo m = FindMethod(mb.GetType(), method, null, false);
					if (m == null) continue;
					if (before != null) before();
					Invoke(mb, m, null);
				}
		}

		internal static void Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = FindMethod(mb.GetType(), method, null, false);
			if (m != null) Invoke(mb, m, null);
		}

		internal static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine && Live(mb)) StartCoroutine(mb, routine, m.Name);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
		}

		internal static void LogException(Exception e)
		{
			exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>The method a message reaches: with a value, the one-parameter overload that fits it, else the parameterless one.</summary>
		internal static MethodInfo FindMethod(Type type, string name, object value, bool hasValue)
		{
			Type argType = hasValue ? (value == null ? typeof(void) : value.GetType()) : null;
			string key = type.FullName + ":" + name + ":" + (argType == null ? "-" : argType.FullName);
			if (methods.TryGetValue(key, out MethodInfo cached)) return cached;
			MethodInfo none = null, one = null;
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0) { if (none == null) none = m; }
					else if (ps.Length == 1 && hasValue && one == null)
					{
						Type p = ps[0].ParameterType;
						if (value == null ? !p.IsValueType : p.IsInstanceOfType(value)) one = m;
					}
				}
			MethodInfo found = one ?? none;
			methods[key] = found;
			return found;
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go != null && go.activeInHierarchy)
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					MethodInfo m = FindMethod(mb.GetType(), name, value, hasValue);
					if (m == null) continue;
					received = true;
					Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!Live(owner))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			Advance(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { c.done = true; LogException(e); return; }
			object y = c.routine.Current;
			c.readyFrame = Time.frameCount + 1;
			c.waitFor = null;
			if (y is WaitForSeconds w) { c.kind = 1; c.resumeTime = Time.time + w.seconds; }
			else if (y is WaitForFixedUpdate) c.kind = 2;
			else if (y is WaitForEndOfFrame) { c.kind = 3; c.readyFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount; }
			else if (y is Coroutine other) { c.kind = 4; c.waitFor = other; }
			else if (y is IEnumerator nested) { c.kind = 4; c.waitFor = StartCoroutine(c.owner, nested, null); if (c.waitFor == null) c.kind = 0; }
			else c.kind = 0;
		}

		static void ResumeCoroutines(int phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (!Live(c.owner)) { c.done = true; continue; }
				bool ready;
				switch (c.kind)
				{
					case 0: ready = phase == 0 && Time.frameCount >= c.readyFrame; break;
					case 1: ready = phase == 0 && Time.frameCount >= c.readyFrame && Time.time >= c.resumeTime - 1e-5f; break;
					case 2: ready = phase == 2; break;
					case 3: ready = phase == 3 && Time.frameCount >= c.readyFrame; break;
					default: ready = phase == 0 && (c.waitFor == null || c.waitFor.done); break;
				}
				if (ready) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (name == null || c.methodName == name)) c.done = true;
		}

		// ---- invokes ----
		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			invokes.Add(new Inv { owner = owner, name = name, time = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string name)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (name == null || i.name == name));
		}
		static void RunInvokes()
		{
			foreach (Inv i in invokes.ToArray())
			{
				if (!invokes.Contains(i)) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (Time.time < i.time - 1e-5f || !Live(i.owner)) continue;
				if (i.rate >= 0) i.time += Mathf.Max(i.rate, 1e-4f); else invokes.Remove(i);
				MethodInfo m = FindMethod(i.owner.GetType(), i.name, null, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
				else Invoke(i.owner, m, null);
			}
		}

		// ---- destroying ----
		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (var d in destroys.ToArray())
				if (Time.time >= d.Value - 1e-5f)
				{
					destroys.Remove(d);
					if (d.Key) DestroyNow(d.Key);
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				List<Transform> below = go.transform.AllBelow();
				var parts = new List<Component>();
				foreach (Transform t in below) parts.AddRange(t.gameObject.components);
				// As Unity: every OnDisable, then every OnDestroy, while all of the components are still there.
				foreach (Component c in parts) Disable(c);
				foreach (Component c in parts) DestroyComponent(c);
				foreach (Component c in parts) if (!(c is Transform)) c.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (Transform t in below) { t.gameObject.destroyed = true; t.destroyed = true; all.Remove(t.gameObject); }
			}
			else if (obj is Component c && !(c is Transform))
			{
				Disable(c);
				DestroyComponent(c);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Disable(Component c)
		{
			if (!c.destroyed && c is MonoBehaviour mb && mb.awoken && Live(mb) && mb.enabled) Call(mb, "OnDisable");
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed || !(c is MonoBehaviour mb) || !mb.awoken) return;
			Call(mb, "OnDestroy");
			StopCoroutines(mb, null);
			CancelInvoke(mb, null);
		}

		internal static void DestroyScene()
		{
			foreach (GameObject go in all.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keep && !go.prefab) DestroyNow(go);
		}

		internal static void SendToAll(string method, object value, bool hasValue)
		{
			foreach (GameObject go in SceneObjects()) Send(go, method, value, hasValue, SendMessageOptions.DontRequireReceiver);
		}

		internal static void LevelLoaded(int index, string name)
		{
			var survivors = new List<GameObject>(SceneObjects());
			if (LevelLoading != null) LevelLoading(index, name);
			foreach (GameObject go in survivors) Send(go, "OnLevelWasLoaded", index, true, SendMessageOptions.DontRequireReceiver);
		}

		// ---- serialization: scene defaults and cloning ----
		static bool IsEngineType(Type t) { return t.Assembly == typeof(Engine).Assembly; }
		static bool IsSerializableClass(Type t)
		{
			if (t.IsAbstract || t.IsInterface || t.IsGenericType || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Through this recursion, arrays of arrays and lists of lists count as serializable,
			// while Unity's serializer does not serialize such nested collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (IsEngineType(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
			return IsSerializableClass(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false));
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(flags))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					if (IsSerializableType(f.FieldType)) yield return f;
				}
		}

		/// <summary>Gives null serialized fields the values Unity's serializer would: "", empty arrays and lists, new [Serializable] objects.</summary>
		internal static void FillDefaults(object obj, int depth)
		{
			// Filling stops past depth 7, sooner than Unity's serializer, whose depth limit is 10.
			if (depth > 7 || (depth == 0 && IsEngineType(obj.GetType()))) return;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(obj);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsGenericType) v = Activator.CreateInstance(t);
					else if (!typeof(Object).IsAssignableFrom(t) && !t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
						v = Activator.CreateInstance(t, true);
					if (v != null) f.SetValue(obj, v);
				}
				if (v != null && !t.IsValueType && IsSerializableClass(t)) FillDefaults(v, depth + 1);
			}
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyObject(src, null, map, pairs);
			foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
			root.name = src.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (var p in pairs) p.Value.OnCloned();
			var before = ActivityOf(root);
			root.prefab = false;
			ActivityChanged(before);
			return map[original];
		}

		static GameObject CopyObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name);
			if (parent == null) go.prefab = true; else go.transform.SetParentRaw(parent);
			go.tag = src.tag; go.layer = src.layer; go.activeSelf = src.activeSelf; go.hideFlags = src.hideFlags;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			map[src] = go; map[st] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.children) if (!child.destroyed) CopyObject(child.gameObject, t, map, pairs);
			return go;
		}

		static void CopyComponent(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
			if (IsEngineType(src.GetType()))
			{
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for (Type t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(flags))
						if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
			}
			else CopyFields(src, dst, map, 0);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(CopyValue(e, map, depth));
				return list;
			}
			if (depth < 7 && IsSerializableClass(t) && !IsEngineType(t))
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}

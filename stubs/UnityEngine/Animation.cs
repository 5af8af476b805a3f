// Engine stand-in (UnityEngine): legacy Animation, AnimationState, AnimationClip, AnimationCurve, Keyframe, AnimationEvent, WrapMode, PlayMode.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	[Serializable]
	public struct Keyframe {
		[SerializeField] float m_Time, m_Value, m_InTangent, m_OutTangent;
		public Keyframe(float time, float value) : this(time, value, 0, 0) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent; }
		public float time { get => m_Time; set => m_Time = value; }
		public float value { get => m_Value; set => m_Value = value; }
		public float inTangent { get => m_InTangent; set => m_InTangent = value; }
		public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
	}

	[Serializable]
	public class AnimationCurve {
		[SerializeField] Keyframe[] m_Keys = new Keyframe[0];
		[SerializeField] WrapMode m_PreWrap = WrapMode.ClampForever, m_PostWrap = WrapMode.ClampForever;
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public Keyframe[] keys { get => (Keyframe[])m_Keys.Clone(); set { m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); } }
		public int length => m_Keys.Length;
		public Keyframe this[int index] => m_Keys[index];
		public WrapMode postWrapMode { get => m_PostWrap; set => m_PostWrap = value; }
		public float Evaluate(float time) {
			int n = m_Keys.Length;
			if (n == 0) return 0;
			float t0 = m_Keys[0].time, t1 = m_Keys[n - 1].time;
			if (n == 1 || t1 <= t0) return m_Keys[time <= t0 ? 0 : n - 1].value;
			if (time < t0) time = Wrap(time, t0, t1, m_PreWrap);
			else if (time > t1) time = Wrap(time, t0, t1, m_PostWrap);
			int i = 0;
			while (i < n - 2 && time > m_Keys[i + 1].time) i++;
			Keyframe a = m_Keys[i], b = m_Keys[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
		internal static float Wrap(float t, float t0, float t1, WrapMode mode) {
			float len = t1 - t0, x = t - t0;
			if (mode == WrapMode.Loop) return t0 + x - (float)Math.Floor(x / len) * len;
			if (mode == WrapMode.PingPong) { float r = x - (float)Math.Floor(x / (2 * len)) * 2 * len; return t0 + len - Math.Abs(r - len); }
			return Math.Clamp(t, t0, t1);
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
			float m = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, m), new Keyframe(timeEnd, valueEnd, m, 0));
		}
	}

	public sealed class AnimationEvent {
		public float time { get; set; }
		public string functionName { get; set; } = "";
		public float floatParameter { get; set; }
		public int intParameter { get; set; }
		public string stringParameter { get; set; } = "";
		public Object objectReferenceParameter { get; set; }
	}

	public sealed class AnimationClip : Object {
		internal sealed class Binding { public string path, property; public Type type; public AnimationCurve curve; }
		internal readonly List<Binding> bindings = new List<Binding>();
		readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
		float m_Length = -1;
		public AnimationClip() { }
		public WrapMode wrapMode { get; set; }
		// Last key time over all curves and events, unless the host gave the clip a length (a clip without curves).
		public float length {
			get {
				if (m_Length >= 0) return m_Length;
				float l = 0;
				foreach (var b in bindings) if (b.curve.length > 0) l = Math.Max(l, b.curve[b.curve.length - 1].time);
				foreach (var e in m_Events) l = Math.Max(l, e.time);
				return l;
			}
		}
		/// <summary>
		/// Unity's AnimationClip has no such method: its length is read-only and comes from its
		/// curves. Here, any length of 0 or more replaces the computed one.
		/// </summary>
		public void SetLength(float length) { m_Length = length; }
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) {
			relativePath = relativePath ?? "";
			bindings.RemoveAll(b => b.path == relativePath && b.type == type && b.property == propertyName);
			if (curve != null) bindings.Add(new Binding { path = relativePath, type = type, property = propertyName, curve = curve });
		}
		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
		public AnimationEvent[] events { get => m_Events.ToArray(); set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); } }
	}

	public sealed class AnimationState {
		internal float target, rate, sampleTime = float.NaN;
		internal bool fadeStop, fresh;
		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length => clip.length;
		public float normalizedTime { get => length > 0 ? time / length : 0; set => time = value * length; }
		internal AnimationState Fresh() => new AnimationState(clip, name) { speed = speed, layer = layer, wrapMode = wrapMode };
	}

	public sealed class Animation : Behaviour, IEnumerable {
		AnimationClip m_Clip;
		List<AnimationState> m_States = new List<AnimationState>();
		[NonSerialized] List<AnimationState> m_Queue = new List<AnimationState>();
		[NonSerialized] bool m_Started;
		internal override void OnCloned() { m_States = m_States.ConvertAll(s => s.Fresh()); }

		public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
		public bool isPlaying => m_States.Exists(s => s.enabled);
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
		public AnimationState this[string name] => m_States.Find(s => s.name == name);
		public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public void AddClip(AnimationClip clip, string newName) {
			var s = this[newName];
			if (s == null) m_States.Add(new AnimationState(clip, newName));
			else { s.clip = clip; s.wrapMode = clip.wrapMode; }
		}

		// Play() plays the default clip; a default clip missing from the list is added under its name.
		public bool Play() {
			m_Started = true;
			if (m_Clip == null) return false;
			var s = m_States.Find(x => x.clip == m_Clip && x.name == m_Clip.name) ?? m_States.Find(x => x.clip == m_Clip);
			if (s == null) { AddClip(m_Clip, m_Clip.name); s = this[m_Clip.name]; }
			return PlayState(s, PlayMode.StopSameLayer);
		}
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer) {
			m_Started = true;
			var s = this[animation];
			return s != null && PlayState(s, mode);
		}
		bool PlayState(AnimationState s, PlayMode mode) {
			foreach (var o in m_States) if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) StopState(o);
			m_Queue.RemoveAll(q => mode == PlayMode.StopAll || q.layer == s.layer);
			Enable(s);
			s.weight = 1; s.rate = 0; s.fadeStop = false;
			return true;
		}
		void Enable(AnimationState s) { if (!s.enabled) { s.enabled = true; s.fresh = true; } }
		static void StopState(AnimationState s) { s.enabled = false; s.time = 0; s.rate = 0; s.fadeStop = false; }
		static void Fade(AnimationState s, float target, float length) {
			if (length <= 0 || s.weight == target) { s.weight = target; s.rate = 0; }
			else { s.target = target; s.rate = Math.Abs(target - s.weight) / length; }
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) {
			m_Started = true;
			var s = this[animation];
			if (s == null) return;
			foreach (var o in m_States) {
				if (o == s || !o.enabled || (mode != PlayMode.StopAll && o.layer != s.layer)) continue;
				if (fadeLength <= 0 || o.weight <= 0) StopState(o);
				else { Fade(o, 0, fadeLength); o.fadeStop = true; }
			}
			m_Queue.RemoveAll(q => mode == PlayMode.StopAll || q.layer == s.layer);
			if (!s.enabled) s.weight = 0;
			Enable(s);
			s.fadeStop = false;
			Fade(s, 1, fadeLength);
		}
		public void Blend(string animation, float targetWeight = 1, float fadeLength = 0.3f) {
			m_Started = true;
			var s = this[animation];
			if (s == null) return;
			if (!s.enabled) s.weight = 0;
			Enable(s);
			s.fadeStop = false;
			Fade(s, targetWeight, fadeLength);
		}
		// Starts when every other state of its layer has stopped; the queued state is the clip's own state.
		public AnimationState PlayQueued(string animation) {
			m_Started = true;
			var s = this[animation];
			if (s == null) return null;
			if (m_States.Exists(o => o.enabled && o.layer == s.layer)) m_Queue.Add(s);
			else PlayState(s, PlayMode.StopSameLayer);
			return s;
		}
		public void Stop() { m_Started = true; foreach (var s in m_States) StopState(s); m_Queue.Clear(); }
		public void Sample() { Apply(); }

		internal static void UpdateAll(float deltaTime) {
			foreach (var a in Engine.Active<Animation>().ToArray()) {
				if (!a.enabled) continue;
				try { a.Tick(deltaTime); } catch (Exception e) { Engine.LogException(e); }
			}
		}

		WrapMode Wrap(AnimationState s) => s.wrapMode != WrapMode.Default ? s.wrapMode : WrapMode.Once;

		void Tick(float dt) {
			if (!m_Started) { m_Started = true; if (m_Clip != null) Play(); }
			var fire = new List<AnimationEvent>();
			var ended = new List<AnimationState>();
			foreach (var s in m_States.ToArray()) {
				if (!s.enabled) continue;
				if (s.rate > 0) {
					s.weight = s.weight < s.target ? Math.Min(s.target, s.weight + s.rate * dt) : Math.Max(s.target, s.weight - s.rate * dt);
					if (s.weight == s.target) { s.rate = 0; if (s.fadeStop) { StopState(s); continue; } }
				}
				float len = s.length, prev = s.time, cur = prev + dt * s.speed;
				var w = Wrap(s);
				bool loop = (w == WrapMode.Loop || w == WrapMode.PingPong) && len > 0;
				if (w == WrapMode.Once && (s.speed >= 0 ? cur >= len : cur <= 0)) { cur = s.speed >= 0 ? len : 0; ended.Add(s); }
				float lo = Math.Min(prev, cur), hi = Math.Max(prev, cur);
				if (!loop) { lo = Math.Clamp(lo, 0, len); hi = Math.Clamp(hi, 0, len); }
				bool incLo = cur < prev || s.fresh, incHi = cur >= prev || s.fresh;
				if (lo < hi || s.fresh) foreach (var e in s.clip.events) {
					int k0 = loop ? (int)Math.Floor(lo / len) : 0, k1 = loop ? (int)Math.Floor(hi / len) : 0;
					for (int k = k0; k <= k1; k++) {
						float te = e.time + k * len;
						if (te > lo && te < hi || incLo && te == lo || incHi && te == hi) fire.Add(e);
					}
				}
				s.fresh = false;
				s.time = cur;
				// A looping state shows its last pose on the frame it wraps, so a clip ended by its own event keeps its final values.
				s.sampleTime = loop && Math.Floor(prev / len) != Math.Floor(cur / len) ? (cur > prev ? len : 0) : float.NaN;
			}
			Apply();
			foreach (var s in ended) StopState(s);
			foreach (var q in m_Queue.ToArray())
				if (!m_States.Exists(o => o.enabled && o.layer == q.layer)) { m_Queue.Remove(q); q.time = 0; Enable(q); q.weight = 1; q.rate = 0; q.fadeStop = false; }
			foreach (var e in fire) Fire(e);
		}

		float EvalTime(AnimationState s) {
			float len = s.length, t = s.time;
			if (!float.IsNaN(s.sampleTime)) return s.sampleTime;
			var w = Wrap(s);
			return (w == WrapMode.Loop || w == WrapMode.PingPong) && len > 0 ? AnimationCurve.Wrap(t, 0, len, w) : Math.Clamp(t, 0, len);
		}

		// Blends the curves of the enabled states by weight and writes them to the objects they name.
		void Apply() {
			var acc = new Dictionary<(object, string), Dictionary<string, float[]>>();
			foreach (var s in m_States) {
				if (!s.enabled || s.weight <= 0) continue;
				float t = EvalTime(s);
				foreach (var b in s.clip.bindings) {
					object target = Resolve(b, out string prop);
					if (target == null) continue;
					int dot = prop.LastIndexOf('.');
					var key = (target, dot < 0 ? prop : prop.Substring(0, dot));
					if (!acc.TryGetValue(key, out var ch)) acc[key] = ch = new Dictionary<string, float[]>();
					string c = dot < 0 ? "" : prop.Substring(dot + 1);
					if (!ch.TryGetValue(c, out var sw)) ch[c] = sw = new float[2];
					sw[0] += s.weight * b.curve.Evaluate(t); sw[1] += s.weight;
				}
			}
			foreach (var s in m_States) s.sampleTime = float.NaN;
			foreach (var kv in acc) Write(kv.Key.Item1, kv.Key.Item2, kv.Value);
		}

		object Resolve(AnimationClip.Binding b, out string prop) {
			prop = b.property ?? "";
			Transform t = string.IsNullOrEmpty(b.path) ? transform : transform.Find(b.path);
			if (t == null || b.type == null) return null;
			bool mat = b.type == typeof(Material) || typeof(Renderer).IsAssignableFrom(b.type) && prop.StartsWith("material.");
			if (mat) {
				if (prop.StartsWith("material.")) prop = prop.Substring(9);
				Renderer r = t.GetComponent<Renderer>();
				return r == null ? null : r.material;
			}
			if (b.type == typeof(GameObject)) return t.gameObject;
			if (!typeof(Component).IsAssignableFrom(b.type)) return null;
			Component c = t.GetComponent(b.type);
			return c == null ? null : c;
		}

		static float Mix(float current, float[] sw) => sw[1] >= 1 ? sw[0] / sw[1] : current * (1 - sw[1]) + sw[0];

		static void Write(object target, string head, Dictionary<string, float[]> ch) {
			if (target is Material m) {
				if (ch.TryGetValue("", out var f)) { m.SetFloat(head, Mix(m.GetFloat(head), f)); return; }
				Color c = m.GetColor(head);
				foreach (var kv in ch)
					switch (kv.Key) {
						case "r": case "x": c.r = Mix(c.r, kv.Value); break;
						case "g": case "y": c.g = Mix(c.g, kv.Value); break;
						case "b": case "z": c.b = Mix(c.b, kv.Value); break;
						case "a": case "w": c.a = Mix(c.a, kv.Value); break;
					}
				m.SetColor(head, c);
				return;
			}
			var mem = Member(target.GetType(), head);
			if (mem == null) return;
			if (ch.TryGetValue("", out var v)) { Set(mem, target, Mix(ToFloat(Get(mem, target)), v)); return; }
			object box = Get(mem, target);
			if (box == null) return;
			foreach (var kv in ch) {
				var part = Member(box.GetType(), kv.Key);
				if (part != null) Set(part, box, Mix(ToFloat(Get(part, box)), kv.Value));
			}
			if (box is Quaternion q) {
				float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
				if (n > 0) box = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
			}
			Set(mem, target, box);
		}

		static readonly Dictionary<(Type, string), MemberInfo> s_Members = new Dictionary<(Type, string), MemberInfo>();
		// Finds a field or property by the curve's name: "localPosition", "m_LocalPosition", "localEulerAnglesBaked", ...
		static MemberInfo Member(Type type, string name) {
			if (s_Members.TryGetValue((type, name), out var mi)) return mi;
			string n = name;
			if (n.StartsWith("m_") && n.Length > 2) n = char.ToLowerInvariant(n[2]) + n.Substring(3);
			if (n.StartsWith("localEulerAngles")) n = "localEulerAngles";
			const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (var cand in new[] { name, n }) {
				for (var t = type; t != null && mi == null; t = t.BaseType) {
					mi = t.GetField(cand, bf | BindingFlags.DeclaredOnly);
					if (mi == null) { var p = t.GetProperty(cand, bf | BindingFlags.DeclaredOnly); if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) mi = p; }
				}
				if (mi != null) break;
			}
			return s_Members[(type, name)] = mi;
		}
		static object Get(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
		static Type TypeOf(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
		static void Set(MemberInfo m, object o, object v) {
			Type t = TypeOf(m);
			if (v is float x) v = t == typeof(bool) ? x > 0.5f : t == typeof(int) ? (int)Math.Round(x) : t == typeof(double) ? (double)x : (object)x;
			if (m is FieldInfo f) f.SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v);
		}
		static float ToFloat(object v) => v is bool b ? (b ? 1 : 0) : v is IConvertible ? Convert.ToSingle(v) : 0;

		// Sends the event to the object's scripts with the parameter its receiving method takes.
		void Fire(AnimationEvent e) {
			var go = gameObject;
			if (go == null || string.IsNullOrEmpty(e.functionName)) return;
			// Both sends pass DontRequireReceiver, so an event that no script takes passes
			// silently. Unity logs an error for an animation event without a receiver.
			foreach (var mb in go.GetComponents<MonoBehaviour>())
				for (var t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (mi.Name != e.functionName) continue;
						var ps = mi.GetParameters();
						if (ps.Length != 1) continue;
						Type p = ps[0].ParameterType;
						object arg = p == typeof(AnimationEvent) ? e : p == typeof(float) ? e.floatParameter : p == typeof(int) ? e.intParameter : p.IsEnum ? Enum.ToObject(p, e.intParameter)
							: p == typeof(string) ? e.stringParameter : (object)e.objectReferenceParameter;
						go.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
						return;
					}
			go.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Stand-in for the iTween tween library: a tween is an iTween component on its target, advanced each Update, written from the game's calls.
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Each tween is an iTween component added to its target: Launch lower-cases the argument keys,
/// ends any running tween of the same kind, and sets the duration, delay, ease and loop. Update
/// then advances elapsed time once per frame. Begin reads the start values once the delay has
/// passed, Apply writes the eased value, and Finish removes the component before sending
/// oncomplete.
/// </summary>
public class iTween : MonoBehaviour
{
	// Each easing family is written once as its "in" curve; "out" and "inOut" are derived from it.
	public enum EaseType
	{
		/// <summary>
		/// This list lacks the bounce, elastic and punch curves that the iTween library also
		/// offers; a Hash holding one of those names falls back to easeOutExpo in Launch.
		/// </summary>
		linear, spring,
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, easeInBack, easeOutBack, easeInOutBack
	}

	enum Kind { Move, Rotate, Value, Color, Punch, Shake }

	static GameObject cameraFade;

	Kind kind;
	Hashtable args;
	float time, elapsed, lastTime;
	int lastFrame;
	EaseType ease;
	int loop;                     // 0 none, 1 loop, 2 pingPong
	bool begun, reverse, dead, local, relative;
	Vector3 v0, v1;               // move: start/end position; punch/shake: base local position and offset; rotate by: euler amount
	Quaternion q0, q1;
	Vector3[] nodes;
	object from, to;              // ValueTo
	Component[] painted;          // ColorTo: GUITextures and Renderers
	Color[] c0, c1;

	// ---- public API used by the scripts ----

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		if (args.Length % 2 != 0) { Debug.LogError("iTween.Hash: an odd number of arguments; keys and values must come in pairs."); return h; }
		for (int i = 0; i < args.Length; i += 2) h[Key(args[i])] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, true); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value, false); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Color, false); }
	public static void ColorTo(GameObject target, Color color, float time) { ColorTo(target, Hash("color", color, "time", time)); }
	public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Punch, false); }
	public static void PunchPosition(GameObject target, Vector3 amount, float time) { PunchPosition(target, Hash("amount", amount, "time", time)); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, false); }
	public static void ShakePosition(GameObject target, Vector3 amount, float time) { ShakePosition(target, Hash("amount", amount, "time", time)); }

	// Removes every tween on the object (not its children), without completion messages.
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Kill(true);
	}

	public static int Count(GameObject target)
	{
		int n = 0;
		foreach (iTween t in target.GetComponents<iTween>()) if (!t.dead) n++;
		return n;
	}

	// One full-screen GUITexture overlay (black texture, alpha 0), created once and reused.
	public static GameObject CameraFadeAdd()
	{
		if (cameraFade != null) return cameraFade;
		cameraFade = new GameObject("iTween Camera Fade");
		cameraFade.transform.position = new Vector3(0.5f, 0.5f, 999999f);
		cameraFade.transform.localScale = new Vector3(1f, 1f, 1f);
		GUITexture g = cameraFade.AddComponent<GUITexture>();
		var tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		tex.SetPixels(new Color[] { Color.black, Color.black, Color.black, Color.black });
		tex.Apply();
		g.texture = tex;
		g.pixelInset = new Rect(0f, 0f, 0f, 0f);
		g.color = new Color(0.5f, 0.5f, 0.5f, 0f);
		return cameraFade;
	}

	// Tweens the overlay's alpha to "amount" (or "alpha").
	public static void CameraFadeTo(Hashtable args)
	{
		if (cameraFade == null) { Debug.LogError("iTween.CameraFadeTo: call iTween.CameraFadeAdd first."); return; }
		Hashtable h = Normalize(args);
		if (h.ContainsKey("amount") && !h.ContainsKey("alpha")) h["alpha"] = h["amount"];
		h.Remove("amount");
		h["includechildren"] = false;
		ColorTo(cameraFade, h);
	}
	public static void CameraFadeTo(float amount, float time) { CameraFadeTo(Hash("amount", amount, "time", time)); }

	// Sets the overlay's alpha to amount at once and tweens it back to the alpha it had.
	public static void CameraFadeFrom(float amount, float time)
	{
		if (cameraFade == null) { Debug.LogError("iTween.CameraFadeFrom: call iTween.CameraFadeAdd first."); return; }
		GUITexture g = cameraFade.guiTexture;
		Color c = g.color;
		float back = c.a;
		c.a = amount;
		g.color = c;
		CameraFadeTo(back, time);
	}

	// A point along the polyline through the nodes; each segment takes an equal share of 0..1.
	public static Vector3 PointOnPath(Transform[] path, float percent)
	{
		// The library runs a curved spline through the nodes, but this stub joins them with
		// straight segments, so points between nodes differ from the library's; moves along a
		// "path" (Apply, Kind.Move) follow the same straight segments.
		var p = new Vector3[path.Length];
		for (int i = 0; i < p.Length; i++) p[i] = path[i].position;
		return PointOn(p, percent);
	}

	/// <summary>
	/// These do nothing here, while the library draws the path as gizmo lines in the scene view.
	/// </summary>
	public static void DrawPath(Transform[] path) { }
	public static void DrawPath(Transform[] path, Color color) { }

	// ---- the tween component ----

	static string Key(object k) { return k is string s ? s.ToLowerInvariant() : k?.ToString().ToLowerInvariant(); }

	static Hashtable Normalize(Hashtable args)
	{
		var h = new Hashtable();
		foreach (DictionaryEntry e in args) h[Key(e.Key)] = e.Value;
		return h;
	}

	static float F(object o) { return System.Convert.ToSingle(o, CultureInfo.InvariantCulture); }

	static void Launch(GameObject target, Hashtable args, Kind kind, bool relative)
	{
		Hashtable h = Normalize(args);
		// A new tween of the same kind replaces the one already running on the object.
		foreach (iTween old in target.GetComponents<iTween>()) if (old.kind == kind) old.Kill();
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.relative = relative;
		t.args = h;
		// Only "time" sets the duration; the library's "speed" alternative is ignored, as are
		// "onstart", "orienttopath", "looktarget" and "ignoretimescale", which the library
		// supports.
		t.time = h.ContainsKey("time") ? F(h["time"]) : 1f;
		t.elapsed = h.ContainsKey("delay") ? -F(h["delay"]) : 0f;
		t.lastFrame = Time.frameCount;
		t.lastTime = Time.time;
		t.ease = EaseType.easeOutExpo;
		object e = h["easetype"];
		if (e is EaseType et) t.ease = et;
		else if (e != null && !System.Enum.TryParse(e.ToString(), true, out t.ease)) t.ease = EaseType.easeOutExpo;
		string lt = h["looptype"]?.ToString().ToLowerInvariant();
		t.loop = lt == "loop" ? 1 : lt == "pingpong" ? 2 : 0;
		t.local = h["islocal"] is bool b && b;
	}

	// Stop first brings a tween that is due to run this frame up to the current time (no completion
	// message), so what it leaves does not depend on the order of the Updates. A tween replaced by a
	// new one of its kind just ends, so the new one starts from what the object holds now.
	void Kill(bool catchUp = false)
	{
		if (dead) return;
		if (catchUp && args != null && lastFrame == Time.frameCount - 1 && enabled && gameObject.active) Advance(Time.time - lastTime, true);
		dead = true;
		Destroy(this);
	}

	void Update()
	{
		if (dead) return;
		if (args == null) { Kill(); return; }   // an uninitialized copy, e.g. from Instantiate
		if (lastFrame != Time.frameCount) Advance(Time.deltaTime, false);
	}

	void Advance(float dt, bool stopping)
	{
		lastFrame = Time.frameCount;
		lastTime = Time.time;
		elapsed += dt;
		if (!begun)
		{
			if (elapsed < 0f) return;
			begun = true;
			Begin();
		}
		if (time <= 0f || elapsed >= time - 1e-5f)
		{
			// A cycle ends in this frame exactly on its end; a loop gives the rest of the time to the next cycle.
			Apply(reverse ? 0f : 1f);
			if (stopping) return;
			if (loop == 0 || time <= 0f) { Finish(); return; }
			elapsed = Mathf.Max(0f, elapsed - time) % time;
			if (loop == 2) reverse = !reverse;
			return;
		}
		float p = elapsed / time;
		Apply(reverse ? 1f - p : p);
	}

	void Finish()
	{
		Kill();
		object name = args["oncomplete"];
		if (name == null) return;
		GameObject to = args["oncompletetarget"] as GameObject ?? gameObject;
		if (args.ContainsKey("oncompleteparams")) to.SendMessage(name.ToString(), args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else to.SendMessage(name.ToString(), SendMessageOptions.DontRequireReceiver);
	}

	Vector3 Amount(float scale)
	{
		Vector3 a = args["amount"] is Vector3 v ? v : Vector3.zero;
		if (args.ContainsKey("x")) a.x = F(args["x"]);
		if (args.ContainsKey("y")) a.y = F(args["y"]);
		if (args.ContainsKey("z")) a.z = F(args["z"]);
		return a * scale;
	}

	Space SpaceArg(Space fallback) { return args["space"] is Space s ? s : fallback; }

	Vector3 Position { get { return local ? transform.localPosition : transform.position; } set { if (local) transform.localPosition = value; else transform.position = value; } }

	// Start values are read when the delay has passed.
	void Begin()
	{
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				v0 = Position;
				if (args["path"] != null)
				{
					object path = args["path"];
					var list = new System.Collections.Generic.List<Vector3>();
					if (path is Transform[] ts) foreach (Transform t in ts) list.Add(local ? t.localPosition : t.position);
					else if (path is Vector3[] vs) list.AddRange(vs);
					bool toPath = !(args["movetopath"] is bool m) || m;
					if (toPath && (list.Count == 0 || list[0] != v0)) list.Insert(0, v0);
					nodes = list.ToArray();
					v1 = nodes[nodes.Length - 1];
				}
				else if (relative)
				{
					Vector3 d = Amount(1f);
					local = false;
					v0 = tr.position;
					v1 = v0 + (SpaceArg(Space.Self) == Space.Self ? tr.rotation * d : d);
				}
				else
				{
					object p = args["position"];
					v1 = p is Transform pt ? (local ? pt.localPosition : pt.position) : p is Vector3 pv ? pv : v0;
					if (args.ContainsKey("x")) v1.x = F(args["x"]);
					if (args.ContainsKey("y")) v1.y = F(args["y"]);
					if (args.ContainsKey("z")) v1.z = F(args["z"]);
				}
				break;
			case Kind.Rotate:
				q0 = local ? tr.localRotation : tr.rotation;
				if (relative) v1 = Amount(360f);
				else
				{
					object r = args["rotation"];
					q1 = r is Transform rt ? (local ? rt.localRotation : rt.rotation) : r is Vector3 rv ? Quaternion.Euler(rv) : q0;
					if (args.ContainsKey("x") || args.ContainsKey("y") || args.ContainsKey("z"))
					{
						Vector3 eu = q1.eulerAngles;
						if (args.ContainsKey("x")) eu.x = F(args["x"]);
						if (args.ContainsKey("y")) eu.y = F(args["y"]);
						if (args.ContainsKey("z")) eu.z = F(args["z"]);
						q1 = Quaternion.Euler(eu);
					}
				}
				break;
			case Kind.Value:
				from = args["from"]; to = args["to"];
				if (!(from is Vector3 || from is Color || from is Vector2)) { from = F(from); to = F(to); }
				break;
			case Kind.Color:
				var found = new System.Collections.Generic.List<Component>();
				bool children = !(args["includechildren"] is bool ic) || ic;
				// Only GUITextures and Renderers are coloured, while the library's ColorTo also
				// changes GUIText and Light colours.
				foreach (GUITexture g in children ? GetComponentsInChildren<GUITexture>() : GetComponents<GUITexture>()) found.Add(g);
				foreach (Renderer rd in children ? GetComponentsInChildren<Renderer>() : GetComponents<Renderer>()) if (rd.material != null) found.Add(rd);
				painted = found.ToArray();
				c0 = new Color[painted.Length];
				c1 = new Color[painted.Length];
				for (int i = 0; i < painted.Length; i++)
				{
					c0[i] = GetColor(painted[i]);
					Color c = args["color"] is Color cc ? cc : c0[i];
					if (args.ContainsKey("r")) c.r = F(args["r"]);
					if (args.ContainsKey("g")) c.g = F(args["g"]);
					if (args.ContainsKey("b")) c.b = F(args["b"]);
					if (args.ContainsKey("a")) c.a = F(args["a"]);
					if (args.ContainsKey("alpha")) c.a = F(args["alpha"]);
					c1[i] = c;
				}
				break;
			case Kind.Punch:
			case Kind.Shake:
				// Offsets are applied to the local position, so the object keeps following its parent.
				v0 = tr.localPosition;
				Vector3 a = Amount(1f);
				if (kind == Kind.Shake && local) v1 = a;
				else
				{
					Vector3 w = SpaceArg(kind == Kind.Punch ? Space.Self : Space.World) == Space.Self ? tr.rotation * a : a;
					v1 = tr.parent != null ? tr.parent.InverseTransformPoint(tr.position + w) - v0 : w;
				}
				break;
		}
	}

	static Color GetColor(Component c) { return c is GUITexture g ? g.color : ((Renderer)c).material.color; }
	static void SetColor(Component c, Color col) { if (c is GUITexture g) g.color = col; else ((Renderer)c).material.color = col; }

	static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return t == 1f ? b : a + (b - a) * t; }

	// p is the raw progress 0..1; p == 1 puts everything exactly on its end value.
	void Apply(float p)
	{
		float e = p >= 1f ? 1f : Ease(ease, p);
		Transform tr = transform;
		switch (kind)
		{
			case Kind.Move:
				Position = nodes != null ? (p >= 1f ? v1 : PointOn(nodes, e)) : Lerp(v0, v1, e);
				break;
			case Kind.Rotate:
				Quaternion q;
				if (relative)
				{
					Quaternion d = Quaternion.Euler(v1 * e);
					q = SpaceArg(Space.Self) == Space.Self ? q0 * d : d * q0;
				}
				else q = e >= 1f ? q1 : e <= 0f ? q0 : Quaternion.Slerp(q0, q1, e);
				if (local) tr.localRotation = q; else tr.rotation = q;
				break;
			case Kind.Value:
				object v;
				if (from is Vector3 f3) v = Lerp(f3, (Vector3)to, e);
				else if (from is Vector2 f2) v = (Vector2)Lerp(f2, (Vector2)to, e);
				else if (from is Color fc) v = e == 1f ? (Color)to : fc + ((Color)to - fc) * e;
				else v = e == 1f ? (float)to : (float)from + ((float)to - (float)from) * e;
				GameObject target = args["onupdatetarget"] as GameObject ?? gameObject;
				if (args["onupdate"] != null) target.SendMessage(args["onupdate"].ToString(), v, SendMessageOptions.DontRequireReceiver);
				return;
			case Kind.Color:
				for (int i = 0; i < painted.Length; i++)
					if (painted[i] != null) SetColor(painted[i], e == 1f ? c1[i] : c0[i] + (c1[i] - c0[i]) * e);
				break;
			case Kind.Punch:
				// A spring-like swing: out to the amount, back and past, dying away to exactly zero.
				tr.localPosition = p >= 1f ? v0 : v0 + v1 * (Mathf.Sin(p * Mathf.PI * 6f) * (1f - p));
				break;
			case Kind.Shake:
				float k = 1f - p;
				tr.localPosition = p >= 1f ? v0 : v0 + new Vector3(v1.x * UnityEngine.Random.Range(-k, k), v1.y * UnityEngine.Random.Range(-k, k), v1.z * UnityEngine.Random.Range(-k, k));
				break;
		}
		if (args["onupdate"] != null)
		{
			GameObject target = args["onupdatetarget"] as GameObject ?? gameObject;
			if (args.ContainsKey("onupdateparams")) target.SendMessage(args["onupdate"].ToString(), args["onupdateparams"], SendMessageOptions.DontRequireReceiver);
			else target.SendMessage(args["onupdate"].ToString(), SendMessageOptions.DontRequireReceiver);
		}
	}

	static Vector3 PointOn(Vector3[] p, float percent)
	{
		if (p.Length == 0) return Vector3.zero;
		if (p.Length == 1 || percent <= 0f) return p[0];
		if (percent >= 1f) return p[p.Length - 1];
		float s = percent * (p.Length - 1);
		int i = Mathf.Min((int)s, p.Length - 2);
		return Lerp(p[i], p[i + 1], s - i);
	}

	// The "in" curve of each family, 0..1 onto 0..1.
	static float In(int family, float p)
	{
		switch (family)
		{
			case 0: return p * p;
			case 1: return p * p * p;
			case 2: return p * p * p * p;
			case 3: return p * p * p * p * p;
			case 4: return 1f - Mathf.Cos(p * Mathf.PI * 0.5f);
			case 5: return p <= 0f ? 0f : Mathf.Pow(2f, 10f * (p - 1f));
			case 6: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - p * p));
			default: const float s = 1.70158f; return p * p * ((s + 1f) * p - s);
		}
	}

	static float Ease(EaseType type, float p)
	{
		if (type == EaseType.linear) return p;
		if (type == EaseType.spring) return 1f - Mathf.Cos(p * Mathf.PI * 2.5f) * (1f - p) * (1f - p);
		int n = (int)type - (int)EaseType.easeInQuad, family = n / 3, form = n % 3;
		if (p <= 0f) return 0f;
		if (p >= 1f) return 1f;
		if (form == 0) return In(family, p);
		if (form == 1) return 1f - In(family, 1f - p);
		return p < 0.5f ? In(family, 2f * p) * 0.5f : 1f - In(family, 2f - 2f * p) * 0.5f;
	}
}

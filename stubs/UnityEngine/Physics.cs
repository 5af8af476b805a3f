// Engine stand-in (UnityEngine): physics — colliders as boxes, rigidbodies, raycasts and sweeps, contacts, triggers, joints and mouse events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;
		internal Collider m_Other;
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Collider otherCollider { get { return m_Other; } }
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		public Transform transform { get { Rigidbody b = rigidbody; return b != null ? b.transform : m_Collider != null ? m_Collider.transform : null; } }
		public GameObject gameObject { get { Transform t = transform; return t != null ? t.gameObject : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}

	public struct RaycastHit
	{
		Vector3 m_Point, m_Normal;
		float m_Distance;
		Collider m_Collider;
		internal RaycastHit(Collider c, Vector3 p, Vector3 n, float d) { m_Collider = c; m_Point = p; m_Normal = n; m_Distance = d; }
		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
		// As in Unity: the transform of the attached Rigidbody when there is one, else the collider's.
		public Transform transform { get { Rigidbody b = rigidbody; return b != null ? b.transform : m_Collider != null ? m_Collider.transform : null; } }
	}

	public class Collider : Component
	{
		bool m_Enabled = true;
		PhysicMaterial m_Shared;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get; set; }
		public PhysicMaterial sharedMaterial { get { return m_Shared; } set { m_Shared = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody b = t.GetComponent<Rigidbody>(); if (b != null) return b; }
				return null;
			}
		}
		public Bounds bounds { get { WorldBox(out Vector3 min, out Vector3 max); Bounds b = new Bounds(); b.SetMinMax(min, max); return b; } }

		// The shape as a box in the collider's local space (before the transform).
		internal virtual void LocalBox(out Vector3 center, out Vector3 half) { center = Vector3.zero; half = Vector3.one * 0.5f; }

		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			LocalBox(out Vector3 c, out Vector3 h);
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 wc = m.MultiplyPoint3x4(c);
			Vector3 e = Physics.Abs(m.MultiplyVector(new Vector3(h.x, 0, 0))) + Physics.Abs(m.MultiplyVector(new Vector3(0, h.y, 0))) + Physics.Abs(m.MultiplyVector(new Vector3(0, 0, h.z)));
			min = wc - e; max = wc + e;
		}

		// Ray (unit direction) against the oriented box: slab test in local space. A ray starting inside misses.
		internal bool RayHit(Vector3 origin, Vector3 dir, out float dist, out Vector3 normal)
		{
			dist = 0; normal = Vector3.zero;
			if (dir.sqrMagnitude < 1e-12f) return false;
			LocalBox(out Vector3 c, out Vector3 h);
			Matrix4x4 m = transform.localToWorldMatrix;
			if (Mathf.Abs(m.determinant) < 1e-12f) return false;
			Matrix4x4 inv = m.inverse;
			Vector3 o = inv.MultiplyPoint3x4(origin) - c, d = inv.MultiplyVector(dir);
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-12f) { if (o[i] < -h[i] || o[i] > h[i]) return false; continue; }
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i], s = -1;
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; s = 1; }
				if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (axis < 0 || tmin < 0) return false;
			dist = tmin;
			normal = new Vector3(inv[axis, 0], inv[axis, 1], inv[axis, 2]).normalized * sign;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Center, m_Size = Vector3.one;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }
		internal override void LocalBox(out Vector3 c, out Vector3 h) { c = m_Center; h = Physics.Abs(m_Size) * 0.5f; }
	}

	public class CapsuleCollider : Collider
	{
		Vector3 m_Center; float m_Radius = 0.5f, m_Height = 2f;
		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		internal override void LocalBox(out Vector3 c, out Vector3 h)
		{
			c = m_Center; float r = Mathf.Abs(m_Radius);
			// Unity's capsule has rounded caps and a direction property that picks its axis. Here
			// the shape is a box, always along local Y. Its half height is never below the radius.
			// For example, radius 0.5 and height 2 give half extents (0.5, 1, 0.5), and radius 1
			// with height 1 gives (1, 1, 1).
			h = new Vector3(r, Mathf.Max(Mathf.Abs(m_Height) * 0.5f, r), r);
		}
	}

	public class MeshCollider : Collider
	{
		internal override void LocalBox(out Vector3 c, out Vector3 h)
		{
			// Unity's MeshCollider takes its shape from its own sharedMesh. This stub reads the
			// MeshFilter's mesh and uses only its bounding box. Without a filter or mesh it falls
			// back to a unit box.
			MeshFilter f = GetComponent<MeshFilter>();
			Mesh mesh = f != null ? f.sharedMesh : null;
			if (mesh == null) { c = Vector3.zero; h = Vector3.one * 0.5f; return; }
			Bounds b = mesh.bounds; c = b.center; h = Physics.Abs(b.size) * 0.5f;
		}
	}

	public class Rigidbody : Component
	{
		float m_Mass = 1f;
		Vector3 m_Velocity;
		[NonSerialized] internal Vector3 force, accel, impulse, velChange, kinVel, movePos;
		[NonSerialized] internal bool sleeping, hasMove, pinned;
		public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1e-7f); } }
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public bool detectCollisions { get; set; } = true;
		public float sleepVelocity { get; set; } = 0.14f;
		public float sleepAngularVelocity { get; set; } = 0.14f;
		public Vector3 velocity { get { return m_Velocity; } set { m_Velocity = value; sleeping = false; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: force += f; break;
				case ForceMode.Acceleration: accel += f; break;
				case ForceMode.Impulse: impulse += f; break;
				default: velChange += f; break;
			}
			sleeping = false;
		}
		public void MovePosition(Vector3 position) { movePos = position; hasMove = true; }
		public void Sleep() { sleeping = true; m_Velocity = Vector3.zero; ClearForces(); }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
		internal void ClearForces() { force = accel = impulse = velChange = Vector3.zero; }
		internal void SetVelocity(Vector3 v) { m_Velocity = v; }

		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit(); bool found = false;
			foreach (Collider c in GetComponentsInChildren<Collider>())
			{
				if (!c.enabled || c.isTrigger || c.attachedRigidbody != this) continue;
				c.WorldBox(out Vector3 min, out Vector3 max);
				if (Physics.Sweep(min, max, direction, found ? hitInfo.distance : distance, Physics.AllLayers, this, out RaycastHit h)) { hitInfo = h; found = true; }
			}
			return found;
		}
	}

	[RequireComponent(typeof(Rigidbody))]
	public class Joint : Component
	{
		Rigidbody m_Connected;
		public Rigidbody connectedBody { get { return m_Connected; } set { m_Connected = value; hasOffset = false; } }
		public Vector3 anchor { get; set; }
		[NonSerialized] internal bool hasOffset;
		[NonSerialized] internal Vector3 offPos;
		[NonSerialized] internal Quaternion offRot;
	}

	public class FixedJoint : Joint { }

	public class Physics
	{
		public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = -1;
		static readonly Vector3 DefaultGravity = new Vector3(0, -9.81f, 0);
		public static Vector3 gravity { get; set; } = DefaultGravity;

		const float Skin = 0.01f, SweepTolerance = 1e-4f, MaxSubstepMove = 0.1f;

		sealed class Shape
		{
			public Collider c; public Rigidbody body; public Vector3 min, max; public int id, index;
			public Shape(Collider c, Rigidbody b) { this.c = c; body = b; id = c.GetInstanceID(); c.WorldBox(out min, out max); }
		}
		sealed class Pair
		{
			public Shape a, b; public Vector3 point, normal, relVel;
		}

		static Dictionary<long, Pair> s_Contacts = new Dictionary<long, Pair>(), s_Triggers = new Dictionary<long, Pair>();
		static GameObject s_Hover, s_Pressed;

		static Physics() { Engine.Resetting += Reset; }
		static void Reset()
		{
			gravity = DefaultGravity;
			s_Contacts = new Dictionary<long, Pair>(); s_Triggers = new Dictionary<long, Pair>();
			s_Hover = s_Pressed = null;
		}

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
		static long Key(Shape a, Shape b) { int x = Math.Min(a.id, b.id), y = Math.Max(a.id, b.id); return ((long)x << 32) | (uint)y; }
		static bool Same(Rigidbody a, Rigidbody b) { return (object)a != null && ReferenceEquals(a, b); }
		static bool Dynamic(Rigidbody b) { return (object)b != null && !b.isKinematic; }
		static bool Movable(Rigidbody b) { return Dynamic(b) && !b.pinned && !b.sleeping; }
		static float InvMass(Rigidbody b) { return Movable(b) ? 1f / b.mass : 0f; }
		static Vector3 Vel(Rigidbody b) { return (object)b == null ? Vector3.zero : Movable(b) ? b.velocity : b.isKinematic ? b.kinVel : Vector3.zero; }
		static float Friction(Collider c) { PhysicMaterial m = c.sharedMaterial; return m != null ? m.dynamicFriction : 0.6f; }

		// ---- queries ----
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Cast(origin, direction, Mathf.Infinity, DefaultRaycastLayers, false, out hitInfo); }
		/// <summary>
		/// Like the other Raycast overloads, this passes false for triggers, so trigger colliders
		/// are never hit. Unity's default (Physics.queriesHitTriggers true) does hit them.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Cast(origin, direction, distance, DefaultRaycastLayers, false, out hitInfo); }
		public static bool Raycast(Ray ray, float distance) { return Cast(ray.origin, ray.direction, distance, DefaultRaycastLayers, false, out _); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Cast(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers, false, out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Cast(ray.origin, ray.direction, distance, DefaultRaycastLayers, false, out hitInfo); }

		static bool Accept(Collider c, int mask, bool triggers)
		{
			return c.enabled && (triggers || !c.isTrigger) && (mask & (1 << (c.gameObject.layer & 31))) != 0;
		}

		static bool Cast(Vector3 origin, Vector3 direction, float distance, int mask, bool triggers, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (direction.sqrMagnitude < 1e-12f) return false;
			Vector3 d = direction.normalized; bool found = false; float best = distance;
			foreach (Collider c in Engine.Active<Collider>())
			{
				if (!Accept(c, mask, triggers) || !c.RayHit(origin, d, out float t, out Vector3 n)) continue;
				if (t < best || (!found && t <= best)) { best = t; found = true; hit = new RaycastHit(c, origin + d * t, n, t); }
			}
			return found;
		}

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { return CapsuleCast(point1, point2, radius, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			Vector3 r = Vector3.one * Mathf.Abs(radius);
			// Unlike Unity, this does not sweep a true capsule. It sweeps the axis-aligned box
			// that encloses both end spheres. For example, points (0,0,0) and (0,2,0) with radius
			// 0.5 sweep the box from (-0.5,-0.5,-0.5) to (0.5,2.5,0.5), so hits near the box
			// corners are reported even where Unity's rounded capsule would miss.
			return Sweep(Vector3.Min(point1, point2) - r, Vector3.Max(point1, point2) + r, direction, distance, layerMask, null, out hitInfo);
		}

		// Sweeps the axis-aligned box [min, max] along direction against the world boxes of the non-trigger
		// colliders (the body's own ignored). Colliders already overlapping it at the start are not hit.
		internal static bool Sweep(Vector3 min, Vector3 max, Vector3 direction, float distance, int mask, Rigidbody ignore, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (direction.sqrMagnitude < 1e-12f) return false;
			Vector3 d = direction.normalized, c = (min + max) * 0.5f, e = (max - min) * 0.5f;
			bool found = false; float best = distance;
			foreach (Collider col in Engine.Active<Collider>())
			{
				if (!Accept(col, mask, false) || ((object)ignore != null && ReferenceEquals(col.attachedRigidbody, ignore))) continue;
				col.WorldBox(out Vector3 bmin, out Vector3 bmax);
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float lo = bmin[i] - e[i], hi = bmax[i] + e[i];
					if (Mathf.Abs(d[i]) < 1e-9f) { if (c[i] < lo || c[i] > hi) miss = true; continue; }
					float t1 = (lo - c[i]) / d[i], t2 = (hi - c[i]) / d[i];
					if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
					if (t1 > tmin) { tmin = t1; axis = i; }
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) miss = true;
				}
				if (miss || axis < 0 || tmin < -SweepTolerance || tmax < 0) continue;
				float t = tmin > 0 ? tmin : 0;
				if (t > best || (found && t == best)) continue;
				Vector3 n = Vector3.zero; n[axis] = d[axis] > 0 ? -1 : 1;
				Vector3 mmin = min + d * t, mmax = max + d * t, p = Vector3.zero;
				for (int i = 0; i < 3; i++) p[i] = (Mathf.Max(mmin[i], bmin[i]) + Mathf.Min(mmax[i], bmax[i])) * 0.5f;
				p[axis] = d[axis] > 0 ? bmin[axis] : bmax[axis];
				best = t; found = true; hit = new RaycastHit(col, p, n, t);
			}
			return found;
		}

		// ---- simulation ----
		internal static void Simulate(float dt)
		{
			if (dt <= 0) return;
			List<Rigidbody> bodies = Engine.Active<Rigidbody>();
			var follow = new List<Joint>();
			foreach (Rigidbody b in bodies) b.pinned = false;
			foreach (Joint j in Engine.Active<Joint>())
			{
				Rigidbody b = j.GetComponent<Rigidbody>(), o = j.connectedBody;
				if (b == null || b.isKinematic) continue;
				b.pinned = true;
				if (o == null || ReferenceEquals(o, b)) continue;
				if (!j.hasOffset)
				{
					Quaternion inv = Quaternion.Inverse(o.rotation);
					j.offPos = inv * (b.position - o.position); j.offRot = inv * b.rotation; j.hasOffset = true;
				}
				follow.Add(j);
			}

			var moving = new List<Rigidbody>();
			foreach (Rigidbody b in bodies)
			{
				// MovePosition teleports at the step; a kinematic body pushes with the velocity of that move.
				b.kinVel = Vector3.zero;
				if (b.hasMove) { b.hasMove = false; if (b.isKinematic) b.kinVel = (b.movePos - b.transform.position) / dt; b.transform.position = b.movePos; }
				// A body held by a joint keeps its pending forces for when the joint is gone (Destroy is deferred).
				if (!Movable(b)) { if (!b.pinned || b.isKinematic) b.ClearForces(); continue; }
				float im = 1f / b.mass;
				// Only linear velocity is integrated. There is no angular velocity or torque, and
				// contacts below never turn a body. In Unity, forces applied off the center of
				// mass and contacts make bodies rotate.
				Vector3 v = b.velocity + (b.force * im + b.accel) * dt + b.impulse * im + b.velChange;
				if (b.useGravity) v += gravity * dt;
				v *= Mathf.Max(0, 1 - b.drag * dt);
				b.SetVelocity(v); b.ClearForces();
				moving.Add(b);
			}

			var all = new List<Shape>(); var solid = new List<Shape>(); var dyn = new List<Shape>(); var statics = new List<Shape>();
			var byBody = new Dictionary<Rigidbody, List<Shape>>();
			foreach (Collider c in Engine.Active<Collider>())
			{
				if (!c.enabled) continue;
				Rigidbody b = c.attachedRigidbody;
				var s = new Shape(c, b) { index = all.Count };
				all.Add(s);
				if (c.isTrigger || (b != null && !b.detectCollisions)) continue;
				if (b == null) { statics.Add(s); continue; }
				solid.Add(s);
				if (Dynamic(b)) dyn.Add(s);
				if (!byBody.TryGetValue(b, out var l)) byBody[b] = l = new List<Shape>();
				l.Add(s);
			}

			// Static colliders come last, so a body squeezed between one and a moving collider ends outside the static one.
			solid.AddRange(statics);
			float maxMove = 0;
			foreach (Rigidbody b in moving) maxMove = Mathf.Max(maxMove, b.velocity.magnitude * dt);
			int steps = Mathf.Clamp(Mathf.CeilToInt(maxMove / MaxSubstepMove), 1, 20);
			var contacts = new Dictionary<long, Pair>();
			for (int s = 0; s < steps; s++)
			{
				foreach (Rigidbody b in moving) Move(b, b.velocity * (dt / steps), byBody);
				for (int it = 0; it < 6 && Resolve(dyn, solid, contacts, byBody); it++) { }
			}
			// Unity solves joints as physics constraints. Here the jointed body is pinned during
			// the step and then placed at the connected body's pose, using the offset captured on
			// first use. It also copies that body's velocity. Nothing pulls back, and the joint
			// never breaks under force.
			foreach (Joint j in follow)
			{
				Rigidbody b = j.GetComponent<Rigidbody>(), o = j.connectedBody;
				if (b == null || o == null) continue;
				Vector3 target = o.position + o.rotation * j.offPos;
				b.transform.rotation = o.rotation * j.offRot;
				b.transform.position = target;
				if (byBody.TryGetValue(b, out var l)) foreach (Shape s in l) s.c.WorldBox(out s.min, out s.max);
				b.SetVelocity(Vel(o));
			}

			var alive = new HashSet<long>();
			foreach (Shape s in all) alive.Add(s.id);
			CollisionMessages(contacts, alive);
			TriggerMessages(all, alive);
		}

		static void Move(Rigidbody b, Vector3 d, Dictionary<Rigidbody, List<Shape>> byBody)
		{
			if (d == Vector3.zero) return;
			b.transform.position += d;
			if (byBody.TryGetValue(b, out var l)) foreach (Shape s in l) { s.min += d; s.max += d; }
		}

		// One pass over the solid pairs; true when something was pushed noticeably (another pass helps stacks settle).
		static bool Resolve(List<Shape> dyn, List<Shape> solid, Dictionary<long, Pair> contacts, Dictionary<Rigidbody, List<Shape>> byBody)
		{
			bool pushed = false;
			foreach (Shape A in dyn)
				foreach (Shape B in solid)
				{
					if (Same(A.body, B.body) || (Dynamic(B.body) && B.index <= A.index)) continue;
					int k = -1; float pen = float.PositiveInfinity;
					for (int a = 0; a < 3; a++)
					{
						float o = Mathf.Min(A.max[a], B.max[a]) - Mathf.Max(A.min[a], B.min[a]);
						if (o < -Skin) { k = -1; break; }
						if (o < pen) { pen = o; k = a; }
					}
					if (k < 0) continue;
					Vector3 n = Vector3.zero; n[k] = A.min[k] + A.max[k] >= B.min[k] + B.max[k] ? 1 : -1;
					float ia = InvMass(A.body), ib = InvMass(B.body);
					Vector3 va = Vel(A.body), vb = Vel(B.body), rel = va - vb;
					long key = Key(A, B);
					bool first = !contacts.TryGetValue(key, out Pair pr);
					if (first) contacts[key] = pr = new Pair { relVel = rel };
					if (pen > 0.001f) { if (Dynamic(A.body) && A.body.sleeping && ib > 0) A.body.WakeUp(); if (Dynamic(B.body) && B.body.sleeping && ia > 0) B.body.WakeUp(); }
					if (ia + ib > 0)
					{
						if (pen > 0)
						{
							if (pen > 1e-4f) pushed = true;
							if (ia > 0) Move(A.body, n * (pen * ia / (ia + ib)), byBody);
							if (ib > 0) Move(B.body, n * (-pen * ib / (ia + ib)), byBody);
						}
						float vn = Vector3.Dot(rel, n);
						if (vn < 0)
						{
							float jn = -vn / (ia + ib);
							Vector3 vt = rel - n * vn; float vtm = vt.magnitude;
							Vector3 f = Vector3.zero;
							if (vtm > 1e-6f) f = vt * (-Mathf.Min(vtm, (Friction(A.c) + Friction(B.c)) * 0.5f * -vn) / vtm / (ia + ib));
							if (ia > 0) A.body.SetVelocity(A.body.velocity + (n * jn + f) * ia);
							if (ib > 0) B.body.SetVelocity(B.body.velocity - (n * jn + f) * ib);
						}
					}
					Vector3 p = Vector3.zero;
					for (int a = 0; a < 3; a++) p[a] = (Mathf.Max(A.min[a], B.min[a]) + Mathf.Min(A.max[a], B.max[a])) * 0.5f;
					pr.a = A; pr.b = B; pr.point = p; pr.normal = n;
				}
			return pushed;
		}

		static Collision MakeCollision(Collider self, Collider other, Vector3 point, Vector3 normal, Vector3 rel, bool withContact)
		{
			var c = new Collision { m_Collider = other };
			if (withContact) c.m_Contacts = new[] { new ContactPoint { m_Point = point, m_Normal = normal, m_Other = other } };
			return c;
		}

		static void Send(Shape s, string msg, object arg)
		{
			GameObject go = s.c.gameObject;
			Deliver(go, msg, arg);
			if (s.body != null && !ReferenceEquals(s.body.gameObject, go)) Deliver(s.body.gameObject, msg, arg);
		}
		static void Deliver(GameObject go, string msg, object arg)
		{
			if (go == null) return;
			try { if (arg == null) go.SendMessage(msg, SendMessageOptions.DontRequireReceiver); else go.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver); }
			catch (Exception e) { Engine.LogException(e); }
		}

		static void CollisionMessages(Dictionary<long, Pair> now, HashSet<long> alive)
		{
			var old = s_Contacts; s_Contacts = now;
			var msgs = new List<Action>();
			foreach (var kv in old)
			{
				if (now.ContainsKey(kv.Key)) continue;
				Pair p = kv.Value;
				// A collider that went away gets nothing; the one left behind hears the exit.
				if (alive.Contains(p.a.id) && !p.a.c.destroyed) msgs.Add(() => Send(p.a, "OnCollisionExit", MakeCollision(p.a.c, p.b.c, p.point, p.normal, p.relVel, false)));
				if (alive.Contains(p.b.id) && !p.b.c.destroyed) msgs.Add(() => Send(p.b, "OnCollisionExit", MakeCollision(p.b.c, p.a.c, p.point, -p.normal, -p.relVel, false)));
			}
			foreach (var kv in now)
			{
				Pair p = kv.Value; string m = old.ContainsKey(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter";
				msgs.Add(() => Send(p.a, m, MakeCollision(p.a.c, p.b.c, p.point, p.normal, p.relVel, true)));
				msgs.Add(() => Send(p.b, m, MakeCollision(p.b.c, p.a.c, p.point, -p.normal, -p.relVel, true)));
			}
			foreach (Action a in msgs) a();
		}

		static void TriggerMessages(List<Shape> all, HashSet<long> alive)
		{
			var now = new Dictionary<long, Pair>();
			var cand = all.FindAll(x => x.c.isTrigger || (object)x.body != null);
			foreach (Shape A in cand)
				foreach (Shape B in all)
				{
					bool bCand = B.c.isTrigger || (object)B.body != null;
					if ((bCand && B.index <= A.index) || (!A.c.isTrigger && !B.c.isTrigger) || Same(A.body, B.body) || ((object)A.body == null && (object)B.body == null)) continue;
					bool hit = true;
					for (int a = 0; a < 3 && hit; a++) hit = Mathf.Min(A.max[a], B.max[a]) - Mathf.Max(A.min[a], B.min[a]) > 0;
					if (hit) now[Key(A, B)] = new Pair { a = A, b = B };
				}
			var old = s_Triggers; s_Triggers = now;
			var msgs = new List<Action>();
			foreach (var kv in old)
			{
				Pair p = kv.Value;
				// Pairs whose collider was destroyed, disabled or deactivated are dropped without a message, as Unity does.
				if (now.ContainsKey(kv.Key) || !alive.Contains(p.a.id) || !alive.Contains(p.b.id)) continue;
				msgs.Add(() => { Send(p.a, "OnTriggerExit", p.b.c); Send(p.b, "OnTriggerExit", p.a.c); });
			}
			foreach (var kv in now)
			{
				Pair p = kv.Value; string m = old.ContainsKey(kv.Key) ? "OnTriggerStay" : "OnTriggerEnter";
				msgs.Add(() => { Send(p.a, m, p.b.c); Send(p.b, m, p.a.c); });
			}
			foreach (Action a in msgs) a();
		}

		// ---- mouse ----
		internal static void UpdateMouse()
		{
			GameObject hover = null;
			Camera cam = Camera.main;
			if (cam != null)
			{
				Ray r = cam.ScreenPointToRay(Input.mousePosition);
				if (Cast(r.origin, r.direction, Mathf.Infinity, DefaultRaycastLayers, true, out RaycastHit h)) hover = h.collider.gameObject;
			}
			if (!ReferenceEquals(hover, s_Hover))
			{
				GameObject old = s_Hover; s_Hover = hover;
				if (old != null) Deliver(old, "OnMouseExit", null);
				if (hover != null) Deliver(hover, "OnMouseEnter", null);
			}
			if (hover != null) Deliver(hover, "OnMouseOver", null);
			if (Input.GetMouseButtonDown(0) && hover != null) { s_Pressed = hover; Deliver(hover, "OnMouseDown", null); }
			else if (s_Pressed != null && Input.GetMouseButton(0)) Deliver(s_Pressed, "OnMouseDrag", null);
			if (Input.GetMouseButtonUp(0) && (object)s_Pressed != null)
			{
				GameObject p = s_Pressed; s_Pressed = null;
				Deliver(p, "OnMouseUp", null);
				if (hover != null && ReferenceEquals(p, hover)) Deliver(p, "OnMouseUpAsButton", null);
			}
		}
	}
}

// Stand-in for the Unity engine (outside code): plain physics (rigidbodies, box/sphere/capsule colliders as world AABBs, triggers, queries).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public sealed class PhysicMaterial : Object { }

	public struct ContactPoint
	{
		public Vector3 normal { get; internal set; }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public GameObject gameObject { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 impactForceSum { get; internal set; }
	}

	public sealed class Rigidbody : Component
	{
		[NonSerialized] internal Vector3 v, w;
		public float mass = 1f;
		public bool useGravity = true, isKinematic;
		[NonSerialized] internal bool sleeping;

		public Vector3 velocity { get => v; set { v = value; sleeping = false; } }
		public Vector3 angularVelocity { get => w; set { w = value; sleeping = false; } }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public void Sleep() { sleeping = true; v = w = Vector3.zero; }
		public void WakeUp() => sleeping = false;
		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		/// <summary>
		/// Velocity changes at once, with Force and Acceleration scaled by the current fixed step,
		/// rather than being gathered and applied at the next physics step as in Unity.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			float m = mass > 0f ? mass : 1f, dt = Time.fdt;
			switch (mode)
			{
				case ForceMode.Force: v += force / m * dt; break;
				case ForceMode.Acceleration: v += force * dt; break;
				case ForceMode.Impulse: v += force / m; break;
				default: v += force; break;
			}
			sleeping = false;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public PhysicMaterial material;
		internal virtual Bounds LocalBox() => new Bounds(Vector3.zero, Vector3.one);
		// The world-space box around the transformed local volume.
		public Bounds bounds
		{
			get
			{
				Bounds lb = LocalBox();
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 c = m.MultiplyPoint3x4(lb.center), e = lb.extents;
				Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0, 0)), ay = m.MultiplyVector(new Vector3(0, e.y, 0)), az = m.MultiplyVector(new Vector3(0, 0, e.z));
				Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(c, ext * 2f);
			}
		}
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentT)
				{
					Rigidbody rb = t.go.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds LocalBox() => new Bounds(center, size);
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// The box here is a cube of side 2 × radius that the bounds getter turns with the
		/// transform, so a sphere rotated 45° about y gets x extents of about 1.41 × radius;
		/// Unity's sphere bounds ignore rotation.
		/// </summary>
		internal override Bounds LocalBox() => new Bounds(center, Vector3.one * (radius * 2f));
	}

	public sealed class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Bounds LocalBox()
		{
			Vector3 s = Vector3.one * (radius * 2f);
			s[direction] = Math.Max(height, radius * 2f);
			return new Bounds(center, s);
		}
	}

	public sealed class Physics
	{
		internal static readonly Vector3 DefaultGravity = new Vector3(0, -9.81f, 0);
		internal static Vector3 g = DefaultGravity;
		internal static readonly bool[,] ignoreLayers = new bool[32, 32];
		internal static readonly string[] layerNames = new string[32];
		static readonly HashSet<(Collider, Collider)> ignorePairs = new HashSet<(Collider, Collider)>();
		static Dictionary<(Collider, Collider), bool> triggers = new Dictionary<(Collider, Collider), bool>();
		static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

		public static Vector3 gravity { get => g; set => g = value; }
		static Physics() => Reset();

		internal static void Reset()
		{
			g = DefaultGravity;
			Array.Clear(ignoreLayers, 0, ignoreLayers.Length);
			Array.Clear(layerNames, 0, layerNames.Length);
			layerNames[0] = "Default"; layerNames[1] = "TransparentFX"; layerNames[2] = "Ignore Raycast"; layerNames[4] = "Water"; layerNames[5] = "UI";
			ignorePairs.Clear(); triggers.Clear(); contacts.Clear();
		}

		static bool ValidLayer(int l) => l >= 0 && l < 32;
		public static void IgnoreLayerCollision(int layer1, int layer2) => IgnoreLayerCollision(layer1, layer2, true);
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (!ValidLayer(layer1) || !ValidLayer(layer2)) { Debug.LogError("layer numbers must be between 0 and 31"); return; }
			ignoreLayers[layer1, layer2] = ignoreLayers[layer2, layer1] = ignore;
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ValidLayer(layer1) && ValidLayer(layer2) && ignoreLayers[layer1, layer2];
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			// Pairs stay ignored until Reset; in Unity the ignore state is cleared when either
			// collider is deactivated.
			if (ignore) { ignorePairs.Add((collider1, collider2)); ignorePairs.Add((collider2, collider1)); }
			else { ignorePairs.Remove((collider1, collider2)); ignorePairs.Remove((collider2, collider1)); }
		}

		static bool Takes(Collider c) => c.enabled && !c.destroyed && Engine.Live(c.go) && c.go.activeInHierarchy;
		static bool Masked(Collider c, int mask) => (mask & (1 << c.go.layer)) != 0;
		static bool Ignored(Collider a, Collider b) => ignoreLayers[a.go.layer & 31, b.go.layer & 31] || ignorePairs.Contains((a, b));

		static List<Collider> All()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.world)
			{
				if (!Engine.Live(go) || !go.activeInHierarchy) continue;
				foreach (Component c in go.comps) if (c is Collider col && col.enabled && !col.destroyed) list.Add(col);
			}
			return list;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> hits = new List<Collider>();
			foreach (Collider c in All())
			{
				if (!Masked(c, layerMask)) continue;
				Bounds b = c.bounds;
				Vector3 mn = b.min, mx = b.max;
				Vector3 p = new Vector3(Mathf.Clamp(position.x, mn.x, mx.x), Mathf.Clamp(position.y, mn.y, mx.y), Mathf.Clamp(position.z, mn.z, mx.z));
				if ((p - position).sqrMagnitude <= radius * radius) hits.Add(c);
			}
			return hits.ToArray();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			float best = distance;
			bool hit = false;
			foreach (Collider c in All())
			{
				if (!Masked(c, layerMask)) continue;
				Bounds b = c.bounds;
				if (b.Contains(origin) || !b.IntersectRay(ray, out float d) || d > best) continue;
				best = d;
				hit = true;
				hitInfo = new RaycastHit { point = ray.GetPoint(d) };
			}
			return hit;
		}

		static (Collider, Collider) Key(Collider a, Collider b) => a.id < b.id ? (a, b) : (b, a);

		// One step: integrate dynamic bodies, push them out of static solids, then send the collision and trigger messages.
		internal static void Step()
		{
			float dt = Time.fdt;
			List<Rigidbody> moving = new List<Rigidbody>();
			foreach (GameObject go in Engine.world)
			{
				if (!Engine.Live(go) || !go.activeInHierarchy) continue;
				foreach (Component comp in go.comps)
					if (comp is Rigidbody rb && !rb.destroyed && !rb.isKinematic && !rb.sleeping) moving.Add(rb);
			}
			// No drag or angular drag is applied and bodies never fall asleep by themselves, so a
			// spinning body keeps spinning and only Sleep stops a body; Unity damps spin by
			// default and sleeps slow bodies.
			foreach (Rigidbody rb in moving)
			{
				if (rb.useGravity) rb.v += g * dt;
				Transform t = rb.transform;
				t.position += rb.v * dt;
				if (rb.w.sqrMagnitude > 0f) t.rotation = Quaternion.AngleAxis(rb.w.magnitude * dt * Mathf.Rad2Deg, rb.w) * t.rotation;
			}

			List<Collider> all = All();
			int n = all.Count;
			Rigidbody[] body = new Rigidbody[n];
			Bounds[] box = new Bounds[n];
			for (int i = 0; i < n; i++) { body[i] = all[i].attachedRigidbody; box[i] = all[i].bounds; }

			List<(Collider self, Collider other, Collision col)> events = new List<(Collider, Collider, Collision)>();
			Dictionary<(Collider, Collider), bool> nowContacts = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < n; i++)
			{
				Collider a = all[i];
				Rigidbody rb = body[i];
				if (a.isTrigger || rb == null || rb.isKinematic || rb.sleeping) continue;
				// First pass: land on what is under the body (so seams between floor boxes don't stop it); second: any axis.
				for (int pass = 0; pass < 2; pass++)
					for (int j = 0; j < n; j++)
					{
						Collider b = all[j];
						Rigidbody ob = body[j];
						// A collider whose rigidbody is dynamic is skipped, so two dynamic bodies
						// pass through each other and get no collision messages, unlike in Unity.
						if (j == i || b.isTrigger || (ob != null && !ob.isKinematic) || Ignored(a, b)) continue;
						Bounds ba = a.bounds, bb = box[j];
						Vector3 d = ba.center - bb.center, pen = ba.extents + bb.extents - new Vector3(Math.Abs(d.x), Math.Abs(d.y), Math.Abs(d.z));
						if (pen.x <= 0f || pen.y <= 0f || pen.z <= 0f) continue;
						int axis = pen.x < pen.y ? (pen.x < pen.z ? 0 : 2) : (pen.y < pen.z ? 1 : 2);
						if (pass == 0)
						{
							if (d.y < 0f || pen.y > 0.05f + Math.Abs(rb.v.y) * dt) continue;
							axis = 1;
						}
						Vector3 nrm = Vector3.zero;
						nrm[axis] = d[axis] >= 0f ? 1f : -1f;
						rb.transform.position += nrm * pen[axis];
						Vector3 before = rb.v, other = ob != null ? ob.v : Vector3.zero;
						float into = Vector3.Dot(rb.v, nrm);
						// Only the speed into the surface is removed; the sliding part is kept and
						// the PhysicMaterial is never read, so there is no friction or bounce as
						// Unity would apply.
						if (into < 0f) rb.v -= nrm * into;
						if (nowContacts.ContainsKey(Key(a, b))) continue;
						Vector3 impulse = nrm * (-Math.Min(into, 0f) * rb.mass);
						nowContacts[Key(a, b)] = true;
						events.Add((a, b, new Collision
						{
							relativeVelocity = before - other, gameObject = ob != null ? ob.gameObject : b.gameObject,
							contacts = new[] { new ContactPoint { normal = nrm } },
							impactForceSum = impulse
						}));
						events.Add((b, a, new Collision
						{
							relativeVelocity = other - before, gameObject = rb.gameObject,
							contacts = new[] { new ContactPoint { normal = -nrm } },
							impactForceSum = -impulse
						}));
					}
			}

			for (int i = 0; i < n; i++) box[i] = all[i].bounds;
			Dictionary<(Collider, Collider), bool> nowTriggers = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < n; i++)
			{
				if (body[i] == null) continue;
				for (int j = 0; j < n; j++)
				{
					if (j == i || (body[j] != null && j < i)) continue;
					Collider a = all[i], b = all[j];
					if ((!a.isTrigger && !b.isTrigger) || body[i] == body[j] || Ignored(a, b)) continue;
					if (box[i].Intersects(box[j])) nowTriggers[Key(a, b)] = true;
				}
			}

			Dictionary<(Collider, Collider), bool> oldContacts = contacts, oldTriggers = triggers;
			contacts = nowContacts;
			triggers = nowTriggers;

			foreach (var e in events)
				Deliver(e.self, oldContacts.ContainsKey(Key(e.self, e.other)) ? "OnCollisionStay" : "OnCollisionEnter", e.col);
			foreach (var pair in oldContacts.Keys)
				if (!nowContacts.ContainsKey(pair) && Takes(pair.Item1) && Takes(pair.Item2))
				{
					Deliver(pair.Item1, "OnCollisionExit", Gone(pair.Item2));
					Deliver(pair.Item2, "OnCollisionExit", Gone(pair.Item1));
				}
			foreach (var pair in nowTriggers.Keys)
			{
				if (!oldTriggers.ContainsKey(pair)) { Deliver(pair.Item1, "OnTriggerEnter", pair.Item2); Deliver(pair.Item2, "OnTriggerEnter", pair.Item1); }
				Deliver(pair.Item1, "OnTriggerStay", pair.Item2);
				Deliver(pair.Item2, "OnTriggerStay", pair.Item1);
			}
			foreach (var pair in oldTriggers.Keys)
				if (!nowTriggers.ContainsKey(pair) && Takes(pair.Item1) && Takes(pair.Item2))
				{
					Deliver(pair.Item1, "OnTriggerExit", pair.Item2);
					Deliver(pair.Item2, "OnTriggerExit", pair.Item1);
				}
		}

		static Collision Gone(Collider other)
		{
			Rigidbody rb = other.attachedRigidbody;
			return new Collision { gameObject = rb != null ? rb.gameObject : other.gameObject, contacts = new ContactPoint[0] };
		}

		// To the collider's object and to its rigidbody's object if that is another one.
		static void Deliver(Collider self, string message, object arg)
		{
			if (!Takes(self)) return;
			GameObject go = self.gameObject;
			Engine.Send(go, message, arg);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != go && !go.destroyed) Engine.Send(rb.gameObject, message, arg);
		}
	}
}

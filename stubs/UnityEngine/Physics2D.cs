// Stand-in for UnityEngine (2D physics): Physics2D (plain fixed step: bodies, bounding-box overlaps, trigger and collision messages, raycast), Collision2D, ContactPoint2D, RaycastHit2D, PhysicsMaterial2D.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class PhysicsMaterial2D : Object {
		public float friction = 0.4f;
		public float bounciness;
	}

	public struct ContactPoint2D {
		public Vector2 point, normal;
	}

	public class Collision2D {
		public Collider2D collider, otherCollider;
		public Rigidbody2D rigidbody;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point, normal, centroid;
		public float distance, fraction;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	// Each step: bodies move (Rigidbody2D.Integrate), then every pair of enabled colliders on active objects with a body on at
	// least one side (not the same body) is tested by world bounding boxes. A trigger on either side: trigger messages while the
	// boxes overlap. Two solid colliders with a dynamic body: collision messages while they touch (within ContactOffset), and a
	// penetrating dynamic body is pushed out along the smaller overlap and loses its velocity into the other (bounciness kept).
	// Messages go to the collider's object and to its body's object when that is another one; exits only reach live objects.
	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		const float ContactOffset = 0.01f;

		class Contact {
			public Collider2D a, b;
			public bool trigger;
			public int epochA, epochB, stamp;
			public Collision2D colA, colB;
		}

		readonly struct Pair : IEquatable<Pair> {
			readonly Collider2D a, b;
			public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a); }
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		static readonly Dictionary<Pair, Contact> contacts = new Dictionary<Pair, Contact>();
		static int stamp;

		static readonly HashSet<int> ignoredLayers = new HashSet<int>();

		static Physics2D() { Host.onReset += () => { contacts.Clear(); ignoredLayers.Clear(); gravity = new Vector2(0f, -9.81f); }; }

		// The layer collision matrix (all pairs meet until a scene says otherwise): colliders of ignored layers neither collide nor trigger.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			if (ignore) ignoredLayers.Add(LayerPair(layer1, layer2)); else ignoredLayers.Remove(LayerPair(layer1, layer2));
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(LayerPair(layer1, layer2)); }

		static int LayerPair(int a, int b) { return Mathf.Min(a, b) * 32 + Mathf.Max(a, b); }

		static List<Collider2D> Colliders(bool enabledOnly) {
			var list = new List<Collider2D>(Object.FindObjectsOfType<Collider2D>());
			return enabledOnly ? list.FindAll(c => c.enabled) : list;
		}

		public static bool Simulate(float step) {
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>()) body.Integrate(step);
			List<Collider2D> all = Colliders(false);
			var live = new HashSet<Collider2D>(all, ReferenceEqualityComparer.Instance);
			List<Collider2D> cols = all.FindAll(c => c.enabled);
			int n = cols.Count;
			var rects = new Rect[n];
			var bodies = new Rigidbody2D[n];
			for (int i = 0; i < n; i++) { rects[i] = cols[i].WorldRect(); bodies[i] = cols[i].attachedRigidbody; }
			var events = new List<(Contact, string)>();
			stamp++;
			for (int i = 0; i < n; i++) {
				for (int j = i + 1; j < n; j++) {
					Rigidbody2D ba = bodies[i], bb = bodies[j];
					if (ba is null && bb is null || ReferenceEquals(ba, bb)) continue;
					Collider2D a = cols[i], b = cols[j];
					if (ignoredLayers.Count > 0 && GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
					bool trigger = a.isTrigger || b.isTrigger, dynA = ba is not null && !ba.isKinematic, dynB = bb is not null && !bb.isKinematic;
					Rect ra = rects[i], rb = rects[j];
					float ox = Mathf.Min(ra.xMax, rb.xMax) - Mathf.Max(ra.xMin, rb.xMin), oy = Mathf.Min(ra.yMax, rb.yMax) - Mathf.Max(ra.yMin, rb.yMin);
					if (trigger ? ox <= 0f || oy <= 0f : !dynA && !dynB || ox < -ContactOffset || oy < -ContactOffset) continue;
					var key = new Pair(a, b);
					contacts.TryGetValue(key, out Contact c);
					bool fresh = c == null || c.trigger != trigger || c.epochA != c.a.epoch || c.epochB != c.b.epoch;
					if (fresh) {
						if (c != null) events.Add((c, "Exit"));
						c = new Contact { a = a, b = b, trigger = trigger, epochA = a.epoch, epochB = b.epoch };
						contacts[key] = c;
					}
					if (!ReferenceEquals(c.a, a)) { c.a = a; c.b = b; (c.epochA, c.epochB) = (c.epochB, c.epochA); }
					c.stamp = stamp;
					if (!trigger) {
						Vector2 va = dynA ? ba.velocity : Vector2.zero, vb = dynB ? bb.velocity : Vector2.zero;
						bool alongX = ox < oy;
						float side = alongX ? Mathf.Sign(ra.center.x - rb.center.x) : Mathf.Sign(ra.center.y - rb.center.y);
						Vector2 normal = alongX ? new Vector2(side, 0f) : new Vector2(0f, side);
						var point = new Vector2((Mathf.Max(ra.xMin, rb.xMin) + Mathf.Min(ra.xMax, rb.xMax)) / 2f, (Mathf.Max(ra.yMin, rb.yMin) + Mathf.Min(ra.yMax, rb.yMax)) / 2f);
						if (ox > 0f && oy > 0f) {
							float depth = alongX ? ox : oy, bounce = Mathf.Max(Bounciness(a), Bounciness(b));
							float share = dynA && dynB ? 0.5f : 1f;
							if (dynA) Push(ba, normal * depth * share, normal, bounce, rects, bodies);
							if (dynB) Push(bb, -normal * depth * share, -normal, bounce, rects, bodies);
						}
						c.colA = new Collision2D { collider = b, otherCollider = a, rigidbody = bb, relativeVelocity = vb - va,
							contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
						c.colB = new Collision2D { collider = a, otherCollider = b, rigidbody = ba, relativeVelocity = va - vb,
							contacts = new[] { new ContactPoint2D { point = point, normal = -normal } } };
					}
					events.Add((c, fresh ? "Enter" : "Stay"));
				}
			}
			var gone = new List<Pair>();
			foreach (var kv in contacts)
				if (kv.Value.stamp != stamp) { gone.Add(kv.Key); events.Add((kv.Value, "Exit")); }
			foreach (Pair p in gone) contacts.Remove(p);
			foreach (var (c, phase) in events) {
				if (c.trigger) {
					Send(c.a, "OnTrigger" + phase + "2D", c.b, live);
					Send(c.b, "OnTrigger" + phase + "2D", c.a, live);
				} else {
					Send(c.a, "OnCollision" + phase + "2D", c.colA, live);
					Send(c.b, "OnCollision" + phase + "2D", c.colB, live);
				}
			}
			return true;
		}

		static float Bounciness(Collider2D c) { return c.sharedMaterial != null ? c.sharedMaterial.bounciness : 0f; }

		static void Push(Rigidbody2D body, Vector2 delta, Vector2 normal, float bounce, Rect[] rects, Rigidbody2D[] bodies) {
			body.transform.position += (Vector3)delta;
			float into = Vector2.Dot(body.velocity, normal);
			if (into < 0f) body.velocity -= normal * into * (1f + bounce);
			for (int k = 0; k < rects.Length; k++)
				if (ReferenceEquals(bodies[k], body)) rects[k].position += delta;
		}

		static void Send(Collider2D self, string message, object arg, HashSet<Collider2D> live) {
			if (!live.Contains(self) || self == null || !self.gameObject.activeInHierarchy) return;
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.gameObject, self.gameObject) && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// Zero direction: the collider whose box holds the point (the last created wins). Otherwise the nearest box along the
		// segment (a box holding the origin is hit at distance 0). Triggers are hit too. layerMask: a bit per GameObject.layer.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = -1) {
			RaycastHit2D best = default;
			float bestT = float.MaxValue;
			bool atPoint = direction.sqrMagnitude < 1e-12f;
			Vector2 dir = atPoint ? Vector2.zero : direction.normalized;
			foreach (Collider2D c in Colliders(true)) {
				// The default layerMask of -1 also lets through colliders on layer 2, whereas
				// Unity's default mask leaves out its Ignore Raycast layer.
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Rect r = c.WorldRect();
				float t = 0f;
				Vector2 normal = -dir;
				if (atPoint ? origin.x < r.xMin || origin.x > r.xMax || origin.y < r.yMin || origin.y > r.yMax : !Cross(r, origin, dir, distance, out t, out normal)) continue;
				if (t > bestT) continue;
				bestT = t;
				Vector2 p = origin + dir * t;
				best = new RaycastHit2D { collider = c, point = p, centroid = p, normal = normal, distance = t, fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : t / distance };
			}
			return best;
		}

		static bool Cross(Rect r, Vector2 o, Vector2 d, float distance, out float tmin, out Vector2 normal) {
			tmin = 0f;
			normal = -d;
			float tmax = distance;
			for (int axis = 0; axis < 2; axis++) {
				float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, lo = axis == 0 ? r.xMin : r.yMin, hi = axis == 0 ? r.xMax : r.yMax;
				if (Mathf.Abs(da) < 1e-9f) {
					if (oa < lo || oa > hi) return false;
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da, face = -1f;
				if (t1 > t2) { (t1, t2) = (t2, t1); face = 1f; }
				if (t1 > tmin) { tmin = t1; normal = axis == 0 ? new Vector2(face, 0f) : new Vector2(0f, face); }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			return true;
		}
	}
}

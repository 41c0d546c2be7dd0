// Stand-in for UnityEngine (2D physics): Collider2D, BoxCollider2D, CircleCollider2D, tested by their world axis-aligned bounds.
namespace UnityEngine {
	public abstract class Collider2D : Behaviour {
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		public Vector2 offset;
		internal int epoch;

		public Rigidbody2D attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		public Bounds bounds { get { Rect r = WorldRect(); return new Bounds(new Vector3(r.center.x, r.center.y, transform.position.z), new Vector3(r.width, r.height, 0f)); } }

		internal abstract Rect WorldRect();

		internal Vector2 LossyScale() {
			Vector2 s = Vector2.one;
			for (Transform t = transform; t != null; t = t.parent) s = new Vector2(s.x * t.localScale.x, s.y * t.localScale.y);
			return s;
		}

		internal Vector2 ToWorld(Vector2 local, Vector2 scale) {
			return (Vector2)transform.position + (Vector2)(transform.rotation * new Vector3(local.x * scale.x, local.y * scale.y, 0f));
		}

		void OnDisable() { epoch++; }
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;

		/// <summary>
		/// A rotated box becomes the axis-aligned rectangle around its four corners, so at 45
		/// degrees a 1 by 1 box spans 1.41 by 1.41, while Unity's physics collides the turned box
		/// itself.
		/// </summary>
		internal override Rect WorldRect() {
			Vector2 s = LossyScale(), h = size * 0.5f;
			Vector2 a = ToWorld(offset + new Vector2(-h.x, -h.y), s), b = ToWorld(offset + new Vector2(h.x, -h.y), s);
			Vector2 c = ToWorld(offset + new Vector2(h.x, h.y), s), d = ToWorld(offset + new Vector2(-h.x, h.y), s);
			return Rect.MinMaxRect(Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x)), Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y)),
				Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x)), Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y)));
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;

		internal override Rect WorldRect() {
			Vector2 s = LossyScale(), c = ToWorld(offset, s);
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			return Rect.MinMaxRect(c.x - r, c.y - r, c.x + r, c.y + r);
		}
	}
}

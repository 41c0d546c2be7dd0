// Stand-in for UnityEngine (values): 3D physics, plain: a Rigidbody moves by its velocity (and gravity); the world has no 3D shapes to hit.
namespace UnityEngine {
	/// <summary>
	/// Rigidbody velocity changes only through AddForce and gravity, with no collisions, and
	/// Physics.Raycast always returns false with an empty hit, unlike Unity, which tests the
	/// scene's colliders.
	/// </summary>
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic, useGravity = true;
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			if (isKinematic) return;
			velocity += mode switch {
				ForceMode.Force => force / mass * Time.fixedDeltaTime,
				ForceMode.Acceleration => force * Time.fixedDeltaTime,
				ForceMode.Impulse => force / mass,
				_ => force
			};
		}
		void FixedUpdate() {
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * Time.fixedDeltaTime;
			transform.position += velocity * Time.fixedDeltaTime;
		}
	}

	public class Collider : Component {
		public bool enabled = true, isTrigger;
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
	}
}

// Stand-in for UnityEngine (2D physics): Rigidbody2D, a plain body moved by Physics2D.Simulate (velocity, gravity, forces; kinematic: not moved).
namespace UnityEngine {
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public float mass = 1f;
		public bool isKinematic;
		Vector2 force;

		public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force) {
			if (isKinematic) return;
			if (mode == ForceMode2D.Impulse) velocity += f / mass;
			else force += f;
		}

		// A kinematic body is left to the scripts: its velocity is kept but does not move it.
		internal void Integrate(float step) {
			Vector2 f = force;
			force = Vector2.zero;
			// Unity still moves kinematic bodies by velocity; this stub doesn't.
			if (isKinematic) return;
			velocity += (Physics2D.gravity * gravityScale + f / mass) * step;
			if (velocity.x != 0f || velocity.y != 0f) transform.position += (Vector3)(velocity * step);
			if (angularVelocity != 0f) transform.rotation = Quaternion.Euler(0f, 0f, angularVelocity * step) * transform.rotation;
		}
	}
}

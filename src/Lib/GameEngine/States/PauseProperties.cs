/*
 * Component holding velocity, angular velocity, a kinematic flag and animator speed values.
 */
using UnityEngine;

namespace Lib.GameEngine.States {
	public class PauseProperties : GameBehaviour {
		public Vector2 velocity;
		public float angularVelocity;
		public bool kinematic;
		public float animatorSpeed;
	}
}

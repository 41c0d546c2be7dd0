/*
 * Sets the launcher's sprite and particle emission once at wake from initState. ActionTrigger is
 * empty, so triggering changes nothing here. SteamForce feeds colliding objects to Push, which
 * shoves slow rigidbodies straight away from the launcher.
 */
using UnityEngine;

using Zalriro.GameLogic.Interactive;

using Lib.GameEngine.States;
using Lib.Utils;

namespace Zalriro.InteractiveObject
{
	public class SteamLauncher : TriggeredObject
	{
		private const string NAME_EMITTER = "Emitter";

		private const string SPRITE_ACTIVE = "steam-launcher-01-on";
		private const string SPRITE_INACTIVE = "steam-launcher-01-off";

		private const float MAGNITUDE_THRESHOLD = 1.6f;

		public enum initStateEnum
		{
			ACTIVE = 0,
			INACTIVE = 1
		}

		private tk2dSprite sprite;
		private ParticleEmitter particles;

		public initStateEnum initState;

		public float strength;

		internal override void VAwake ()
		{
			sprite = GetComponent <tk2dSprite> ();
			particles = transform.Find (NAME_EMITTER).GetComponent <ParticleEmitter> ();
			// The state is applied before base.VAwake runs.
			switch (initState) {
			case initStateEnum.ACTIVE:
				Activate ();
				break;
			case initStateEnum.INACTIVE:
				Deactivate ();
				break;
			}
			base.VAwake ();
		}

		private void Activate ()
		{
			sprite.SetSprite (SPRITE_ACTIVE);
			particles.emit = true;
		}

		private void Deactivate ()
		{
			sprite.SetSprite (SPRITE_INACTIVE);
			particles.emit = false;
		}

		public override void ActionTrigger ()
		{
		}

		public void Push (GameObject other)
		{
			var body = other.FirstOfType <Rigidbody> ();
			if (body != null) {
				// Only bodies slower than 1.6 are pushed. For example, speed 1.0 gets the force
				// and 2.0 does not.
				if (body.velocity.magnitude < MAGNITUDE_THRESHOLD) {
					if (body.velocity.magnitude > -MAGNITUDE_THRESHOLD) {
						// The direction runs from launcher to object and is normalized, so the
						// applied force equals strength at any distance.
						Vector3 dir = other.transform.position - transform.position;
						dir = dir.normalized;
						body.AddForce (dir * strength);
					}
				}
			}
		}
	}
}

/*
 * Keeps a button on while steam particles keep hitting it. The child contact zone sends each
 * particle collision on layer 27 to ParticleBANG. The first hit after a quiet spell calls
 * ActionTrigger and sets activated. Every hit refreshes lastCheck, and VUpdate calls ActionTrigger
 * again once half a second passes without one. Both flags are cleared on start and on level
 * reload.
 */
using UnityEngine;

using Lib.InGame.FX;
using Lib.Utils;

namespace Zalriro.GameLogic.Interactive.Button {
	/** Steam récupéré par le rotor, actionne le bouton
	 */		
	public class SteamRotor : GeneralButton
	{
		private const string NAME_CONTACT_ZONE = "Contact Zone";
		
		private const string SPRITE_ACTIVE = "steam-captor-on";
		private const string SPRITE_INACTIVE = "steam-captor-off";

		private const string SPRITE_DRAG_ON = "steam-captor-drag-on";
		private const string SPRITE_DRAG_OFF = "steam-captor-drag-off";

		/// <summary>
		/// Seconds of silence before an active rotor triggers off. For example, a last hit at 3.0 s
		/// is deactivated by the first update at or after 3.5 s.
		/// </summary>
		private const float CHECK_FREQ = 0.5f;
		
		private tk2dSprite sprite;
		private SteamRotorContact contactZone;

		public bool _draggable;

		private bool activated;
		
		private float lastCheck;
		
		internal override void VAwake ()
		{
			base.VAwake ();
			sprite = GetComponent<tk2dSprite> ();
			contactZone = transform.Find (NAME_CONTACT_ZONE).GetComponent<SteamRotorContact> ();
			// A reload clears the flags without calling ActionTrigger.
			GLLevelStates.instance.OnLevelStateChanged += delegate(LevelState state) {
				if(state == LevelState.Reloaded) {
					ResetState();
				}
			};
		}

		internal override void VStart() {
			base.VStart ();
			ResetState ();
			// Points the child contact zone back at this rotor so its collisions reach
			// ParticleBANG.
			contactZone.steamRotor = this;
		}
			
		internal override void VUpdate ()
		{
			base.VUpdate ();
			if (activated && Time.time - lastCheck >= CHECK_FREQ) {
				Deactivate ();
			}
		}

		private void ResetState() {
			activated = false;
			lastCheck = Time.time;
		}

		private void Activate () {
			ActionTrigger ();
			activated = true;
		}
			
		private void Deactivate () {
			ActionTrigger ();
			activated = false;
		}
		
		/// <summary>
		/// A steady stream keeps refreshing lastCheck, so it stays active. Only a hit while
		/// inactive triggers.
		/// </summary>
		public void ParticleBANG () { // SteamRotorContact avertit ici
			lastCheck = Time.time;
			if (!activated) {
				Activate ();
			}
		}

		protected override void SetOn ()
		{
			sprite.SetSprite(_draggable ? SPRITE_DRAG_ON : SPRITE_ACTIVE);
		}

		protected override void SetOff ()
		{
			sprite.SetSprite (_draggable ? SPRITE_DRAG_OFF : SPRITE_INACTIVE);
		}
	}

	/** Contact Zone du captor
	 */	
	public class SteamRotorContact : MonoBehaviour {
		private const int PARTICLES_LAYER = 27;

		public SteamRotor steamRotor;
		
		void OnCollisionEnter2D(Collision2D collision) {
			// Collisions from other layers are ignored. A hit particle is faded out if it carries
			// a Particle2D.
			if(collision.gameObject.layer == PARTICLES_LAYER) {
				steamRotor.ParticleBANG();
				var p = collision.gameObject.GetComponent<Particle2D>();
				if(p != null) p.DieSmoothly();
			}
		}
	}
}

/*
 * Drives a triggered steam emitter whose on/off state follows player toggles and how far the
 * camera is above or below it. VFixedUpdate switches a running emitter off once the camera's
 * vertical offset reaches disableDistance either way, and while not yet initialized it applies
 * m_activeAtStart as soon as the camera is back within range. A level reload clears _initialized
 * and resets the emitter, so the start state is applied again on a later fixed update.
 */
using UnityEngine;

using Lib.GameEngine.States;
using Lib.Utils;

using Lib.InGame.FX;

namespace Zalriro.GameLogic.Interactive {
	public class GLSteamLauncher : TriggeredObject {
		private const float disableDistance = 11f;

		private ParticleEmitter2D m_emitter;

		public bool m_activeAtStart = false;
		public bool _killingSmoke = false;

		private bool _isActive;
		private bool _initialized;

		/// <summary>
		/// Setting this forwards the flag to the emitter, then raises the activating and activated
		/// notifications, or the deactivating and deactivated ones, in that order.
		/// </summary>
		private bool IsActive {
			get {
				return _isActive;
			}
			set {
				_isActive = value;
				if (_isActive) {
					m_emitter.IsActive = _isActive;
					OnObjectActivating();
					OnObjectActivated();
				} else {
					m_emitter.IsActive = _isActive;
					OnObjectDesactivating();
					OnObjectDesactivated();
				}
			}
		}

		internal override void VAwake () {
			base.VAwake ();

			GLLevelStates.instance.OnLevelStateChanged += delegate(LevelState state) {
				if(state == LevelState.Reloaded) {
					_initialized = false;
					m_emitter.Reset();
				}
			};

			m_emitter.ParticleEmitted += delegate (object sender, ParticleEmittedEventArgs e) {
				// Particles whose random draw is not 1 go behind on the Ship layer. The rest are
				// drawn in front on Dynamic Objects at order 100.
				var isBack = MathsUtils.RandomInteger(1, 4) != 1; 
				var ps = e.Particle2D.GetComponent<MeshRenderer>();
				if(isBack) {
					ps.sortingLayerName = "Ship";
					ps.sortingOrder = 0;
				} else {
					ps.sortingLayerName = "Dynamic Objects";
					ps.sortingOrder = 100;
				}
				var spr = e.Particle2D.GetComponent<tk2dSprite>();
				var spriteName = _killingSmoke ? "steam-particle-black" : "steam-particle";
				spr.SetSprite(spriteName);
			};

			_initialized = false;
		}

		protected override void VGetReferences () {
			base.VGetReferences ();
			m_emitter = GameObjectUtils.GetComponent<ParticleEmitter2D> (gameObject);
		}

		internal override void VFixedUpdate() {
			base.VFixedUpdate();

			// The offset is the camera's y minus this object's y. For example, a camera at y 20
			// and a launcher at y 5 give 15, which is at least 11, so IsBelow holds and a running
			// emitter is switched off.
			if (IsActive && IsAbove ()) {
				IsActive = false;
			} else if (IsActive && IsBelow ()) {
				IsActive = false;
			} else if(!_initialized && !IsBelow() && !IsAbove()) {
				ResetState ();
			}
		}

		private void ResetState() {
			// Returning here leaves _initialized false, so VFixedUpdate tries again on a later
			// step.
			if (IsBelow ())
				return;
			_initialized = true;
			IsActive = m_activeAtStart;
			m_emitter.Reset ();
		}

		public override void ActionTrigger () {
			IsActive = !IsActive;
		}

		private bool IsBelow() {
			return (Camera.main.transform.position.y - transform.position.y).IsBetween(disableDistance, System.Single.PositiveInfinity);
		}

		private bool IsAbove () {
			return (Camera.main.transform.position.y - transform.position.y).IsBetween (System.Single.NegativeInfinity, -disableDistance);
		}
	}
}

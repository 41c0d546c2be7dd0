/*
 * GameBehaviour that can freeze and restore Unity components on its object, and on its children
 * when affectChildren is set: 2D rigidbodies, Animators, particle systems, tk2d sprite animators
 * and Tweenables. OnPostAwake finds these components once and attaches PauseProperties where
 * rigidbody or animator state must be saved. OnPrePause saves and freezes them, and OnPreResume
 * restores them. m_paused makes a repeated pause or resume a no-op, and GameManager skips VUpdate
 * while it is set.
 */
using System.Collections.Generic;
using Lib.InGame.FX.Tween;
using UnityEngine;

namespace Lib.GameEngine.States {
	public class PausableBehaviour : GameBehaviour {
		
		[HideInInspector]
		public bool m_paused { get; private set; }
		[HideInInspector]
		public bool propsToggling;
		[HideInInspector] 
		public bool affectChildren = true;
		[HideInInspector]
		public bool pausePhysics = true;
		[HideInInspector]
		public bool pauseAnimators = true;
		[HideInInspector]
		public bool pauseParticleSystems = true;
		[HideInInspector]
		public bool pauseSpriteAnimators = true;
		[HideInInspector]
		public bool pauseTweens = true;
		[HideInInspector]
		public int pauseLayer;
		
		/// <summary>
		/// These hold the PauseProperties found on each rigidbody's or animator's GameObject. An
		/// object with both a Rigidbody2D and an Animator uses one shared PauseProperties for both
		/// kinds of saved values.
		/// </summary>
		private List<PauseProperties> rigidbodies;
		private List<PauseProperties> animators;
		private ParticleSystem[] particleSystems;
		private tk2dSpriteAnimator[] tk2dAnimators;
		private Tweenable[] tweens;

		internal void OnPostAwake() {
			this.m_paused = false;

			this.rigidbodies = new List<PauseProperties>();
			this.animators = new List<PauseProperties>();

			// Component sets are taken only here, so components added later are not paused.
			// pausePhysics and pauseAnimators must be set before this call, because their lists
			// stay empty otherwise.
			Rigidbody2D[] rb = affectChildren ? GetComponentsInChildren<Rigidbody2D>() : GetComponents<Rigidbody2D>();
			Animator[] anim = affectChildren ? GetComponentsInChildren<Animator>() : GetComponents<Animator>();
			this.particleSystems = affectChildren ? GetComponentsInChildren<ParticleSystem>() : GetComponents<ParticleSystem>();
			this.tk2dAnimators = affectChildren ? GetComponentsInChildren<tk2dSpriteAnimator>() : GetComponents<tk2dSpriteAnimator>();
			this.tweens = affectChildren ? GetComponentsInChildren<Tweenable>() : GetComponents<Tweenable>();

			if(pausePhysics) {
				for(int i = 0; i < rb.Length; i++) {
					PauseProperties props = rb[i].GetComponent<PauseProperties>();
					if(props == null) {
						props = rb[i].gameObject.AddComponent<PauseProperties>();
					}
					rigidbodies.Add (props);
				}
			}

			if(pauseAnimators) {
				for(int i = 0; i < anim.Length; i++) {
					PauseProperties props = anim[i].GetComponent<PauseProperties>();
					if(props == null) {
						props = anim[i].gameObject.AddComponent<PauseProperties>();
					}
					animators.Add (props);
				}
			}
        }

		internal void OnPrePause() {
			if(m_paused) {
				return;
			}

			if(pausePhysics) {
				for(int i = 0; i < rigidbodies.Count; i++) {
					// Velocity, angular velocity and the kinematic flag are saved before the body
					// is made kinematic. Resume restores the flag first and then writes the
					// velocities back.
					rigidbodies[i].velocity = rigidbodies[i].GetComponent<Rigidbody2D>().velocity;
					rigidbodies[i].angularVelocity = rigidbodies[i].GetComponent<Rigidbody2D>().angularVelocity;
					rigidbodies[i].kinematic = rigidbodies[i].GetComponent<Rigidbody2D>().isKinematic;
					rigidbodies[i].GetComponent<Rigidbody2D>().isKinematic = true;
				}
			}
			
			if(pauseAnimators) {
				for(int i = 0; i < animators.Count; i++) {
					Animator anim = animators[i].GetComponent<Animator>();
					// A speed of, say, 1.5 is saved and then set to 0; OnPreResume writes 1.5
					// back.
					animators[i].animatorSpeed = anim.speed;
					anim.speed = 0;
				}
			}
			
			if(pauseParticleSystems) {
				for(int i = 0; i < particleSystems.Length; i++) {
					// Only playing systems are paused. Resume plays only those in the paused
					// state, so stopped systems stay stopped.
					if(particleSystems[i].isPlaying)
						particleSystems[i].Pause();
				}
			}
			
			if(pauseSpriteAnimators) {
				for(int i = 0; i < tk2dAnimators.Length; i++) {
					tk2dAnimators[i].Pause();
				}
			}
			
			if(pauseTweens) {
				for(int i = 0; i < tweens.Length; i++) {
					tweens[i].Pause();
				}
			}
			
			// Set last, so a second OnPrePause returns early and does not overwrite the saved
			// values with frozen ones.
			this.m_paused = true;
		}

		internal virtual void VPause() {
		}

		internal void OnPreResume() {
			if(!m_paused) {
				return;
			}

			if(pausePhysics) {
				for(int i = 0; i < rigidbodies.Count; i++) {
					rigidbodies[i].GetComponent<Rigidbody2D>().isKinematic = rigidbodies[i].kinematic;
					rigidbodies[i].GetComponent<Rigidbody2D>().velocity = rigidbodies[i].velocity;
					rigidbodies[i].GetComponent<Rigidbody2D>().angularVelocity = rigidbodies[i].angularVelocity;
				}
			}

			if(pauseSpriteAnimators) {
				for(int i = 0; i < tk2dAnimators.Length; i++) {
					tk2dAnimators[i].Resume();
				}
			}

			if(pauseAnimators) {
				for(int i = 0; i < animators.Count; i++) {
					Animator anim = animators[i].GetComponent<Animator>();
					anim.speed = animators[i].animatorSpeed;
				}
			}

			if(pauseParticleSystems) {
				for(int i = 0; i < particleSystems.Length; i++) {
					if(particleSystems[i].isPaused)
						particleSystems[i].Play();
				}
			}
			
			if(pauseTweens) {
				for(int i = 0; i < tweens.Length; i++) {
					tweens[i].Resume();
				}
            }

			this.m_paused = false;
		}

		internal virtual void VResume() {
		}
	}
}

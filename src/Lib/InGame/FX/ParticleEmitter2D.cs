/*
 * Emits pooled particles from the child "Emitter" at a fixed rate while IsActive, tracks the live
 * ones and recycles them when they die. VGetReferences must find that child, and VStart registers
 * the "Particles" pool with 30 objects before VUpdate takes from it. Each particle's died event
 * returns it to the pool, removes it from the list and is re-raised as this emitter's
 * ParticleDied, while new particles raise ParticleEmitted.
 */
using Zalriro.GameLogic;
using Lib.GameEngine.States;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.InGame.FX
{
	public class ParticleEmitter2D : PausableBehaviour
	{
		public event EventHandler<ParticleEmittedEventArgs> ParticleEmitted;
		public event EventHandler<ParticleEmittedEventArgs> ParticleDied;
		
		private const string KEY_POOL = "Particles";
		private const string PATH_POOL = "Pools/Particles";

		public Transform m_particlet;
		public bool m_emitterLeft = false;
		public float m_particlesPerSecond = 7f;
		
		public Vector2 m_lifetime;
		public float m_maxScale = 2f;
		public Vector2 m_maxScaleAt;
		public Vector2 m_force;

		private Transform m_emitter;
		private float m_nextStep;
		private IList<Particle2D> _particles;

		public bool IsActive {
			get;
			set;
		}

		internal override void VAwake ()
		{
			base.VAwake ();

			// Zero makes the first active frame emit immediately.
			m_nextStep = 0f;
			_particles = new List<Particle2D> ();
		}

		protected override void VGetReferences ()
		{
			m_emitter = transform.Find ("Emitter");
			if (m_emitter == null) {
				throw new MissingComponentException ("Missing emitter.");
			}
		}

		internal override void VStart ()
		{
			if (!GLPool.instance.IsPoolActive (KEY_POOL))
			{
				GLPool.instance.RegisterPool(KEY_POOL, PATH_POOL, 30);
			}
		}

		internal override void VUpdate ()
		{
			if (IsActive && 
			    Time.time > m_nextStep)
			{
				Generate();
				// At most one particle per frame; 7 per second gives a gap of about 0.143 s.
				m_nextStep = Time.time + (1f / m_particlesPerSecond);
			}
		}

		public void Reset ()
		{
			// Walks backwards because each Die raises the died event, whose handler removes the
			// particle from this list.
			for (int i = _particles.Count - 1; i >= 0; i--) {
				_particles[i].Die();
			}
			m_nextStep = 0f;
		}

		private void Generate ()
		{
			GameObject obj = GLPool.instance.TakeOutFrom (KEY_POOL, 1);
			// Zero scale hides the particle until its own update grows it.
			obj.transform.localScale = Vector3.zero;
			obj.transform.position = m_emitter.position;

			Particle2D particle = obj.GetComponent<Particle2D> ();
			// The emitter's z rotation sets the launch direction, and m_emitterLeft flips it
			// through the ±1 scale.
			particle.Initialize (transform.eulerAngles.z, m_emitterLeft ? -1 : 1, m_lifetime, m_maxScale, m_maxScaleAt, m_force);
			particle.ParticleDied += OnParticleDied;

			_particles.Add (particle);

			ParticleEmittedEventArgs args = new ParticleEmittedEventArgs (particle);
			OnParticleEmitted (args);
		}

		private void OnParticleEmitted (ParticleEmittedEventArgs args)
		{
			if (ParticleEmitted != null) {
				ParticleEmitted (this, args);
			}
		}

		private void OnParticleDied (Particle2D particle)
		{
			GLPool.instance.AddObjectInPool (KEY_POOL, particle.gameObject);
			// Unsubscribing keeps a reused pool object from gaining a second handler on its next
			// emission.
			particle.ParticleDied -= OnParticleDied;
			_particles.Remove (particle);

			if (ParticleDied != null) {
				ParticleDied (this, new ParticleEmittedEventArgs (particle));
			}
		}
	}

	/// <summary>
	/// Carries the particle for both the emitted and the died events.
	/// </summary>
	public class ParticleEmittedEventArgs : EventArgs
	{
		public Particle2D Particle2D {
			get;
			private set;
		}

		public ParticleEmittedEventArgs (Particle2D particle)
		{
			Particle2D = particle;
		}
	}
}

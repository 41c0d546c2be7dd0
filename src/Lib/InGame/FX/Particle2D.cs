/*
 * Runs one pooled physics particle from launch to death. Initialize must run before each use: it
 * randomizes lifetime, growth time and alpha, resets a private clock and pushes the rigidbody
 * once. Each frame VUpdate advances that clock, grows the scale, spins the sprite, fades alpha
 * near the end and raises ParticleDied once the clock passes the lifetime, leaving cleanup to the
 * listener. Coming to a halt, or touching a slow body, switches to DieSmoothly, which jumps the
 * clock into the fade window and runs it faster.
 */
using Zalriro.GameLogic;
using UnityEngine;

namespace Lib.InGame.FX
{
	public class Particle2D : Lib.GameEngine.Pool.PoolObjectProperties
	{
		public delegate void OnParticleDiedHandler (Particle2D particle);

		public Collider2D _collisionCollider;
		public Collider2D _triggerCollider;

		private float _lifetime;
		private float _maxScale;
		private float _maxScaleAt;
		/// <summary>
		/// Length in seconds of the closing fade window; also the minimum remaining life that
		/// DieSmoothly leaves.
		/// </summary>
		private float _treshold = 0.5f;
		/// <summary>
		/// _t0 is the spawn time and _it the particle's own clock, which advances by deltaTime
		/// times _ts (1 normally, 3 while dying smoothly).
		/// </summary>
		private float _t0;
		private float _it;
		private float _ts;
		private tk2dSprite _sprite;
		private bool _living;
		private bool _silentDie;

		private Rigidbody2D _body;

		public event OnParticleDiedHandler ParticleDied;

		protected override void VGetReferences ()
		{
			base.VGetReferences ();

			_sprite = GetComponent<tk2dSprite> ();
			_body = GetComponent<Rigidbody2D> ();
		}

		public void Initialize (float angle, float scale, Vector3 lifetime, float maxScale, Vector2 maxScaleAt, Vector2 force)
		{
			gameObject.hideFlags = HideFlags.HideInHierarchy;

			// Only the x and y of lifetime are used, as a random range; maxScaleAt is drawn the
			// same way.
			_lifetime = Random.Range (lifetime.x, lifetime.y);
			_maxScale = maxScale;
			_maxScaleAt = Random.Range (maxScaleAt.x, maxScaleAt.y);
			_sprite.color = new Color (1f, 1f, 1f, Random.Range (.95f, 1f));
			_t0 = Time.time;
			_it = Time.time;
			_ts = 1f;

			// scale is the emitter's ±1 side flag, so a negative value reverses the push. Example:
			// angle 90, force drawn as 10, scale -1 gives the force vector (0, -10).
			float fRadius = Random.Range (force.x, force.y) * scale;
			Vector2 vDirection = new Vector2 (Mathf.Cos (angle * Mathf.Deg2Rad) * fRadius, Mathf.Sin (angle * Mathf.Deg2Rad) * fRadius);
			_body.isKinematic = false;
			_body.AddForce (vDirection);

			_collisionCollider.enabled = true;
			_triggerCollider.enabled = true;

			_living = true;
			_silentDie = false;
		}

		public void Die ()
		{
			// Raises the died event at once, without the fade.
			OnParticleDied ();
		}

		public void DieSmoothly ()
		{
			// Moves the clock into the last _treshold seconds if it is earlier. Example: _t0 10,
			// lifetime 2, _it 10.4 becomes 11.5, and at triple speed the half-second fade then
			// takes about 0.17 s.
			_it = Mathf.Clamp (_it, _t0 + _lifetime - _treshold, _t0 + _lifetime);
			_collisionCollider.enabled = false;
			_triggerCollider.enabled = false;
			_body.velocity = Vector2.zero;
			_ts = 3f;
		}

		internal override void VUpdate ()
		{
			if (!_living) {
				return;
			}

			// Scale grows linearly from 0 to _maxScale over _maxScaleAt clock seconds; during a
			// silent death the current scale is kept.
			float tScale = Mathf.Clamp01 ((_it - _t0) / _maxScaleAt);
			if (!_silentDie) {
				transform.localScale = new Vector3 (tScale * _maxScale, tScale * _maxScale, 1f);
			}
			transform.Rotate (new Vector3 (0f, 0f, Random.Range (0f, 2f)));
			
			if (_it > _t0 + _lifetime - _treshold) {
				// Alpha equals remaining life over the window, e.g. 0.25 s left of 0.5 gives 0.5.
				float tAlphaTreshold = Mathf.Clamp01 ((_t0 + _lifetime - _it) / _treshold);
				Color cColor = _sprite.color;
				cColor.a = tAlphaTreshold * 1f;
				_sprite.color = cColor;
			}
			
			if (_it > _t0 + _lifetime) {
				gameObject.hideFlags = HideFlags.HideInHierarchy;
				_living = false;
				OnParticleDied ();
			}

			// The clock advances after the checks, so the death test uses the previous frame's
			// time.
			_it += Time.deltaTime * _ts;
		}

		internal override void VFixedUpdate ()
		{
			base.VFixedUpdate ();

			if (_living && !_silentDie) {
				// The two-step grace period keeps a particle from counting as stopped before the
				// launch force has acted.
				if (_body.velocity.magnitude == 0f && Time.time - _t0 >= Time.fixedDeltaTime * 2f) {
					_silentDie = true;
					DieSmoothly ();
				}
			}
		}

		private void OnParticleDied ()
		{
			if (ParticleDied != null) {
				ParticleDied (this);
			}
		}

		private void OnTriggerEnter2D (Collider2D collider)
		{
			Rigidbody2D rigidbody = collider.GetComponent<Rigidbody2D> ();
			if (rigidbody != null) {
				if (rigidbody.gameObject.layer == (int)Zalriro.ObjectLayer.LAYER_PLAYER && rigidbody.gameObject.name != "Player") {
					return;
				}

				// The flag comes from the other body's speed before this particle's push is added.
				_silentDie = rigidbody.velocity.magnitude < .15f;
				rigidbody.AddForce (_body.velocity, ForceMode2D.Impulse);
				// Caps the pushed body at 2.5 per axis so particles cannot fling it.
				rigidbody.velocity = new Vector2 (Mathf.Clamp (rigidbody.velocity.x, -2.5f, 2.5f), Mathf.Clamp (rigidbody.velocity.y, -2.5f, 2.5f));

				if (_silentDie) {
					DieSmoothly ();
				}
			}
		}
	}
}

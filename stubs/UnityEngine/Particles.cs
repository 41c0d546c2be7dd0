// Stand-in for UnityEngine (values): ParticleSystem and the legacy ParticleEmitter/ParticleRenderer. They keep their state; no particle is made.
namespace UnityEngine {
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public class ParticleSystem : Component {
		public bool playOnAwake = true, loop = true;
		public float duration = 5f, startLifetime = 5f;
		public float time { get; private set; }
		public bool isPlaying { get; private set; }
		public bool isPaused { get; private set; }
		void OnEnable() { if (playOnAwake) Play(false); }
		void Update() {
			if (!isPlaying) return;
			time += Time.deltaTime;
			if (!loop && time >= duration + startLifetime) Stop(false);
		}
		ParticleSystem[] All(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
		public void Play(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) { if (!p.isPlaying && !p.isPaused) p.time = 0f; p.isPlaying = true; p.isPaused = false; } }
		public void Pause(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) if (p.isPlaying) { p.isPlaying = false; p.isPaused = true; } }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) { p.isPlaying = p.isPaused = false; p.time = 0f; } }
		/// <summary>
		/// Clear has an empty body in this stub, while Unity removes every live particle.
		/// </summary>
		public void Clear(bool withChildren = true) { }
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleEmitter : Component {
		public bool emit = true, enabled = true;
		public void ClearParticles() { }
	}

	public class ParticleRenderer : Renderer { }
}

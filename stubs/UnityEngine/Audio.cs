// Stand-in for UnityEngine (values): AudioSource, AudioClip. A source keeps its settings and plays for its clip's length (real time); nothing sounds.
namespace UnityEngine {
	public class AudioClip : Object {
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	public class AudioSource : Behaviour {
		float delay, oneShot;
		bool paused;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, playOnAwake = true;
		public float time;
		public bool isPlaying { get; private set; }
		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); }
		// Sound runs in real time (one frame step), not in the game's scaled time.
		void Update() {
			float dt = Time.frameStep * Mathf.Abs(pitch);
			if (paused || !isPlaying) return;
			if (delay > 0f) { delay -= dt; return; }
			if (oneShot > 0f) oneShot -= dt;
			if (clip == null) { isPlaying = oneShot > 0f; return; }
			time += dt;
			if (time >= clip.length) {
				if (loop && clip.length > 0f) time %= clip.length;
				else { time = 0f; isPlaying = oneShot > 0f; }
			}
		}
		public void Play() { time = 0f; delay = 0f; paused = false; isPlaying = clip != null || oneShot > 0f; }
		public void PlayDelayed(float seconds) { Play(); delay = seconds; }
		/// <summary>
		/// volumeScale is ignored, unlike Unity, which scales the one-shot's volume by it; here the
		/// call only keeps isPlaying true for the longer of the one-shot time left and c's length.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { if (c != null) { oneShot = Mathf.Max(oneShot, c.length); isPlaying = true; } }
		public void Stop() { isPlaying = paused = false; time = 0f; oneShot = 0f; delay = 0f; }
		internal override string ShowInfo() { return isPlaying ? "playing=" + clip?.name + (volume == 0f ? " volume=0" : "") : null; }
		public void Pause() { if (isPlaying) paused = true; }
		public void UnPause() { paused = false; }
	}
}

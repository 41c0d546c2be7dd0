// Stand-in for UnityEngine (engine core): Time. Every frame lasts 1/60 s of real time, scaled by timeScale for the game's time.
namespace UnityEngine {
	public static class Time {
		internal const float frameStep = 1f / 60f;
		internal static double now, real, fixedNow;
		internal static float delta;
		internal static bool inFixedStep;
		static float scale = 1f;

		public static float time { get { return (float)now; } }
		// Inside FixedUpdate (and the physics step) deltaTime is the fixed step, as in Unity.
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }
		public static float fixedDeltaTime { get { return frameStep; } }
		public static float realtimeSinceStartup { get { return (float)real; } }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

		internal static void Advance() {
			delta = frameStep * scale;
			now += delta;
			real += frameStep;
		}
		// One more fixed step is due when the fixed time is behind the game time.
		internal static bool FixedStepDue() {
			if (fixedNow + frameStep > now) return false;
			fixedNow += frameStep;
			return true;
		}
		internal static void Reset() { now = real = fixedNow = 0; delta = 0f; scale = 1f; inFixedStep = false; }
	}
}

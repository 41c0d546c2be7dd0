// Stand-in for Soomla (core): SoomlaUtils logging, written to UnityEngine.Debug.
using UnityEngine;

namespace Soomla {
	public static class SoomlaUtils {
		public static void LogDebug(string tag, string message) {
			Debug.Log(tag + ": " + message);
		}

		public static void LogError(string tag, string message) {
			Debug.LogError(tag + ": " + message);
		}
	}
}

// Stand-in for UnityEngine (engine core): Application (levels through Host's registered scenes, data folder, logged URL and quit), SystemLanguage, Screen, SleepTimeout, Handheld.
using System;
using System.IO;

namespace UnityEngine {
	public enum SystemLanguage { Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Portuguese = 28, Spanish = 34, Unknown = 42 }

	public static class Application {
		internal static string dataPath;

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		// The folder named by ZALRIRO_DATA (default ./data), or the one Host.Reset gave; created if missing.
		public static string persistentDataPath {
			get {
				dataPath ??= Environment.GetEnvironmentVariable("ZALRIRO_DATA") is string env && env != "" ? env : "./data";
				string full = Path.GetFullPath(dataPath).TrimEnd(Path.DirectorySeparatorChar);
				Directory.CreateDirectory(full);
				return full;
			}
		}

		// At the end of the frame: the objects not kept are destroyed, then the scene registered under that name is built.
		public static void LoadLevel(string name) {
			int index = Host.scenes.FindIndex(s => s.name == name);
			if (index < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else Host.pendingLoad = index;
		}
		public static void LoadLevel(int index) {
			if (index < 0 || index >= Host.scenes.Count) Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
			else Host.pendingLoad = index;
		}

		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() {
			Debug.Log("Quit");
			Host.quitRequested = true;
		}
	}

	public static class Screen {
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld {
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
			Debug.Log("PlayFullScreenMovie " + path);
			return true;
		}
	}
}

// Stand-in for UnityEngine (engine core): Debug. Each line goes to stdout and to Host.Log; warnings start "WARNING: ", errors "ERROR: ".
using System;

namespace UnityEngine {
	public static class Debug {
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Write(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Write("WARNING: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Write("ERROR: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		// One line: the exception's type and message, and the method that threw it.
		public static void LogException(Exception exception) {
			var site = exception.TargetSite;
			LogError(exception.GetType().Name + ": " + exception.Message + (site == null ? "" : " (at " + site.DeclaringType?.Name + "." + site.Name + ")"));
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		static void Write(string line) {
			Host.Log.Add(line);
			Console.WriteLine(line);
		}
	}
}

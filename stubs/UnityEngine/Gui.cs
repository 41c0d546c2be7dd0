// Stand-in for UnityEngine (values): GUI (immediate-mode, nothing drawn, no click) and Gizmos (no-ops).
namespace UnityEngine {
	public static class GUI {
		public static Color color = Color.white;
		public static bool Button(Rect position, string text) { return false; }
		public static void Label(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class Gizmos {
		public static Color color = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}

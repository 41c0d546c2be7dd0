// Stand-in for UnityEngine (engine core): Camera. Screen maps to world one to one: ScreenToWorldPoint(p) = (p.x, p.y, camera z + p.z), whatever the camera's x, y.
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		static readonly List<Camera> all = new();
		public float farClipPlane = 1000f;

		public Camera() { all.Add(this); }

		// The first active and enabled camera whose object is tagged "MainCamera".
		public static Camera main {
			get {
				all.RemoveAll(c => c.destroyed);
				foreach (Camera c in all)
					if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return new Vector3(position.x, position.y, transform.position.z + position.z); }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward); }

		internal static void Reset() { all.Clear(); }
	}
}

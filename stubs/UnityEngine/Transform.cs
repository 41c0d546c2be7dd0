// Stand-in for UnityEngine (engine core): Transform, a real hierarchy of local position, rotation and scale (world = parents' TRS).
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		Vector3 localPos, localScl = Vector3.one;
		Quaternion localRot = Quaternion.identity;
		Transform parentValue;
		internal readonly List<Transform> children = new();

		internal Transform() { }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parentValue is null ? localPos : parentValue.TransformPoint(localPos); }
			set { localPos = parentValue is null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentValue is null ? localRot : parentValue.rotation * localRot; }
			set { localRot = parentValue is null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal override string ShowInfo() { float z = localEulerAngles.z; return z == 0f ? null : "z=" + z.ToString("0.#", CultureInfo.InvariantCulture); }
		/// <summary>
		/// Internal here, while Unity's lossyScale is public; a parent's rotation is not taken into
		/// account, only the scales multiplied axis by axis.
		/// </summary>
		internal Vector3 lossyScale { get { return parentValue is null ? localScl : Vector3.Scale(parentValue.lossyScale, localScl); } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = localPos + localRot * Vector3.Scale(localScl, p);
			return parentValue is null ? v : parentValue.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = Quaternion.Inverse(localRot) * ((parentValue is null ? p : parentValue.InverseTransformPoint(p)) - localPos);
			return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// In the object's own axes (Space.Self), as Unity's defaults.
		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, parentValue)) return;
			for (Transform t = p; t is not null; t = t.parentValue)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make '" + name + "' a child of its own descendant."); return; }
			bool was = gameObject.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Adopt(p);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = p is null ? Vector3.one : p.lossyScale;
				localScl = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			bool now = gameObject.activeInHierarchy;
			if (now && !was) Host.Wake(gameObject);
			else if (was && !now) Host.Sleep(gameObject);
		}
		// Re-links without messages or keeping the world position.
		internal void Adopt(Transform p) {
			parentValue?.children.Remove(this);
			parentValue = p;
			p?.children.Add(this);
		}

		// A path of child names; ".." goes up; inactive children are found too.
		public Transform Find(string path) { return Find(this, path.Split('/'), 0); }
		public Transform FindChild(string path) { return Find(path); }
		static Transform Find(Transform t, string[] parts, int i) {
			if (i == parts.Length) return t;
			string part = parts[i];
			if (part == "" || part == ".") return Find(t, parts, i + 1);
			if (part == "..") return t.parentValue is null ? null : Find(t.parentValue, parts, i + 1);
			foreach (Transform child in t.children) {
				if (child.gameObject.name != part) continue;
				Transform found = Find(child, parts, i + 1);
				if (found is not null) return found;
			}
			return null;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}

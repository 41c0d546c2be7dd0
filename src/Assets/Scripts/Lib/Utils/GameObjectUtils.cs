/*
 * Static helpers that find components and GameObjects in the scene or up a transform hierarchy.
 * Some variants throw MissingComponentException instead of returning null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Utils {

	public static class GameObjectUtils {

		public static T[] FindObjectsOfType<T>() {
			return UnityEngine.Object.FindObjectsOfType(typeof(T)) as T[];
		}

		/// <summary>
		/// Starts at the parent, so a component on the object itself is ignored; returns null when
		/// no ancestor has one.
		/// </summary>
		public static T FirstAncestorOfType<T>(GameObject gameObject) where T : UnityEngine.Component {

			var parent = gameObject.transform.parent;
			var result = default (T);
			while (parent != null && (result = parent.GetComponent<T>()) == null) {
				parent = parent.parent;
			}
			return result;
		}

		/// <summary>
		/// Unlike FirstAncestorOfType, this checks the object itself first and then each parent up
		/// to the root.
		/// </summary>
		public static T FirstOfType<T>(this GameObject gameObject) where T : UnityEngine.Component  {

			var transform = gameObject.transform;
			var result = default(T);
			while (transform != null && (result = transform.GetComponent<T>()) == null) {
				transform = transform.parent;
			}
			return result;
		}

		public static T GetComponent<T>(GameObject gameObject) where T : UnityEngine.Component {

			var component = gameObject.GetComponent<T>();

			if (component == null) {
				throw new MissingComponentException(typeof(T) + " missing.");
			}

			return component;
		}

		public static T FindObjectOfType<T>() where T : UnityEngine.Component {

			var component = UnityEngine.Object.FindObjectOfType<T>();

			if (component == null) {
				throw new MissingComponentException();
			}

			return component;
		}

		/// <summary>
		/// Compares the layer index exactly, not as a layer mask.
		/// </summary>
		public static GameObject[] FindObjectsWithLayer(int layer) {

			List<GameObject> goList = new List<GameObject>();
			GameObject[] go = UnityEngine.Object.FindObjectsOfType<GameObject>();
			for (int i = 0; i < go.Length; i++) {
				if (go[i].layer == layer) {
					goList.Add(go[i]);
				}
			}
			return goList.ToArray();
		}
	}
}

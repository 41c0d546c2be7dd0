/*
 * Builds objects under a parent from slash-separated paths. Child walks a path one name at a time
 * and creates each missing level. Place, Button, Text, Label and Sprite start from Child and then
 * set a position or attach a tk2d part. Box and Anim add their component straight to the object
 * they are given.
 */
using UnityEngine;

namespace Zalriro.Start {

	// What the start classes build scenes with: objects at paths, buttons, texts, sprites, animators, colliders.
	internal static class SceneParts {

		// The object at a path under parent ("" is parent itself), made with its missing parents.
		internal static GameObject Child(GameObject parent, string path) {
			Transform t = parent.transform;
			// Empty entries are dropped, so "" gives parent itself and "a//b/" resolves like
			// "a/b"; for example, "Panel/Ok" with no Panel creates Panel, then Ok under it, and
			// returns Ok.
			foreach (string name in path.Split('/', System.StringSplitOptions.RemoveEmptyEntries)) {
				// A single name with no slash makes Find look only at t's direct children.
				Transform next = t.Find(name);
				if (next == null) {
					next = new GameObject(name).transform;
					// Passing false leaves the new object at its parent's origin, with default
					// local rotation and scale.
					next.SetParent(t, false);
				}
				t = next;
			}
			return t.gameObject;
		}

		internal static GameObject Place(GameObject parent, string path, float x, float y) {
			GameObject go = Child(parent, path);
			// Every call overwrites the local position, and z is always 0.
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		internal static BoxCollider2D Box(GameObject go, float width, float height, bool trigger) {
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(width, height);
			box.isTrigger = trigger;
			return box;
		}

		internal static tk2dUIItem Button(GameObject parent, string path, GameObject target, string method) {
			GameObject go = Child(parent, path);
			tk2dUIItem item = go.GetComponent<tk2dUIItem>() ?? go.AddComponent<tk2dUIItem>();
			item.sendMessageTarget = target;
			item.SendMessageOnClickMethodName = method ?? "";
			return item;
		}

		internal static tk2dTextMesh Text(GameObject parent, string path) {
			GameObject go = Child(parent, path);
			return go.GetComponent<tk2dTextMesh>() ?? go.AddComponent<tk2dTextMesh>();
		}

		internal static tk2dTextMeshLocalized Label(GameObject parent, string path, string key) {
			Text(parent, path);
			tk2dTextMeshLocalized label = Child(parent, path).AddComponent<tk2dTextMeshLocalized>();
			label.m_localizedKey = key;
			return label;
		}

		internal static tk2dSprite Sprite(GameObject parent, string path, string name) {
			GameObject go = Child(parent, path);
			tk2dSprite sprite = go.GetComponent<tk2dSprite>() ?? go.AddComponent<tk2dSprite>();
			sprite.SetSprite(name);
			return sprite;
		}

		internal static Animator Anim(GameObject go, RuntimeAnimatorController controller = null) {
			Animator animator = go.AddComponent<Animator>();
			animator.runtimeAnimatorController = controller;
			return animator;
		}
	}
}

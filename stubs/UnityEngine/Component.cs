// Stand-in for UnityEngine (engine core): Component, Behaviour (enabled), MonoBehaviour (coroutines).
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		internal Messages messages;
		internal bool awoken, live, started; // live: OnEnable sent and no OnDisable since

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go?.name; } set { if (go is not null) go.name = value; } }

		// What the player loop's `show` prints after the object's name (null: nothing).
		internal virtual string ShowInfo() { return null; }
		internal virtual bool isOn { get { return true; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component {
		internal bool enabledValue = true;
		internal override bool isOn { get { return enabledValue; } }
		// Disabled behaviours get no Start/Update/FixedUpdate/LateUpdate/OnGUI; OnEnable/OnDisable as the value changes.
		public bool enabled {
			get { return enabledValue; }
			set {
				if (enabledValue == value) return;
				enabledValue = value;
				if (go is null || destroyed) return;
				if (value) { if (go.activeInHierarchy) Host.WakeOne(this); }
				else if (live) { live = false; Host.Call(this, Msg.OnDisable); }
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && go is not null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		// Runs at once up to its first yield; stops when the object is deactivated or destroyed.
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutine.Start(this, routine);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() {
			foreach (Coroutine c in Host.coroutines)
				if (c.owner == this) c.done = true;
		}
	}
}

// Stand-in for UnityEngine (engine core): GameObject (activation, components, tags, Find, SendMessage), SendMessageOptions, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new();
		internal bool activeSelfValue = true, keep, asset;

		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for others.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored here, while Unity throws when the tag set is not defined in the
		/// project's tag settings.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			Host.objects.Add(this);
			transform = new Transform();
			Attach(transform);
		}
		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type t in components) AddComponent(t);
		}

		public bool activeSelf { get { return activeSelfValue; } }
		// Registered prefab assets (Host.RegisterResource) are never active in the hierarchy.
		public bool activeInHierarchy {
			get {
				if (destroyed || !activeSelfValue) return false;
				Transform p = transform.parent;
				return p is null ? !asset : p.gameObject.activeInHierarchy;
			}
		}
		public void SetActive(bool value) {
			if (activeSelfValue == value) return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			bool now = activeInHierarchy;
			if (now && !was) Host.Wake(this);
			else if (was && !now) Host.Sleep(this);
		}

		internal void Attach(Component c) {
			c.go = this;
			c.messages = Messages.For(c.GetType());
			components.Add(c);
			Host.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		// Awake and OnEnable at once on an active object; deferred until activation otherwise.
		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (activeInHierarchy) Host.WakeOne(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default;
		}
		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> list) {
			if (!includeInactive && !g.activeInHierarchy) return;
			list.AddRange(g.GetComponents<T>());
			foreach (Transform child in g.transform.children) Collect(child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t is not null; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		// To every component of an active object, whatever the method's access; a one-parameter method gets the value.
		public void SendMessage(string methodName) { Host.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { Host.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { Host.Send(this, methodName, null, false, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Host.Send(this, methodName, value, true, options); }

		// A name finds any active object with that name; a path ("A/B") an active object whose parents match; "/A/B" starts at a root.
		public static GameObject Find(string name) {
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			for (int i = 0; i < Host.objects.Count; i++) {
				GameObject g = Host.objects[i];
				if (g.activeInHierarchy && Matches(g.transform, parts, parts.Length - 1, fromRoot)) return g;
			}
			return null;
		}
		static bool Matches(Transform t, string[] parts, int i, bool fromRoot) {
			if (i < 0 || (i == 0 && parts[0] == "")) return !fromRoot || t is null;
			return t is not null && t.gameObject.name == parts[i] && Matches(t.parent, parts, i - 1, fromRoot);
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// An undefined tag just finds nothing here, an empty array from this method and null from
		/// FindGameObjectWithTag, whereas Unity throws a UnityException for a tag the project does
		/// not define.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var list = new List<GameObject>();
			foreach (GameObject g in Host.objects)
				if (g.tag == tag && g.activeInHierarchy) list.Add(g);
			return list.ToArray();
		}
	}

	public struct LayerMask {
		static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		// The built-in layers only: the project's own layer names lived in its settings, which are not here.
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(builtIn, layerName); }
	}
}

// Stand-in for UnityEngine (engine core): Object (identity, fake null after Destroy, Destroy, Instantiate as a deep copy, FindObjectsOfType), HideFlags, ScriptableObject, MissingComponentException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object {
		static int nextId;
		int id = ++nextId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool IsNull(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Destroy happens at the end of the frame (Host.Frame); DestroyImmediate at once.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) return;
			if (t > 0f) Host.delayedDestroys.Add((obj, Time.now + t));
			else Host.toDestroy.Add(obj);
		}
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(g)) return;
			Transform t = g.transform;
			while (t.parent is not null) t = t.parent;
			t.gameObject.keep = true;
		}

		// Active objects only, in creation order; the Type overload returns an array of the asked element type.
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { List<Object> found = Found(type); return found.Count > 0 ? found[0] : null; }
		public static T[] FindObjectsOfType<T>() where T : Object { return Found(typeof(T)).Cast<T>().ToArray(); }
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = Found(type);
			if (!typeof(Object).IsAssignableFrom(type)) return found.ToArray();
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
		static List<Object> Found(Type type) {
			var found = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject g in Host.objects)
					if (g.activeInHierarchy) found.Add(g);
			List<Component>[] lists = Host.ComponentsOf(type);
			foreach (List<Component> list in lists)
				foreach (Component c in list)
					if (!c.destroyed && c.go.activeInHierarchy) found.Add(c);
			if (lists.Length > 1 || found.Count > 0 && found[0] is GameObject) found.Sort((a, b) => a.id.CompareTo(b.id));
			return found;
		}

		// A copy of the whole GameObject tree (or of a plain asset), its components' fields copied, references inside the tree remapped.
		public static Object Instantiate(Object original) { return Copy(original, null, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original, null, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, position, rotation); }

		static Object Copy(Object original, Vector3? position, Quaternion rotation) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null) {
				// A plain asset gets a shallow copy in this stub, so its lists, arrays and other
				// referenced objects stay shared with the original, whereas Unity copies its
				// serialized fields deeply.
				Object clone = (Object)original.MemberwiseClone();
				clone.id = ++nextId;
				clone.name = original.name + "(Clone)";
				return clone;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(src, map);
			foreach (KeyValuePair<object, object> pair in map.ToArray())
				if (pair.Key is Component c && c is not Transform)
					CopyFields(c, (Component)pair.Value, map);
			root.name = src.name + "(Clone)";
			root.transform.position = position ?? src.transform.position;
			root.transform.rotation = position.HasValue ? rotation : src.transform.rotation;
			if (root.activeInHierarchy) Host.Wake(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map) {
			var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, hideFlags = src.hideFlags };
			g.activeSelfValue = src.activeSelfValue;
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components.ToArray())
				if (c is not Transform && !c.destroyed) {
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					if (c is Behaviour b) ((Behaviour)n).enabledValue = b.enabledValue;
					g.Attach(n);
					map[c] = n;
				}
			foreach (Transform child in src.transform.children.ToArray())
				CopyTree(child.gameObject, map).transform.Adopt(g.transform);
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new();
		// Every instance field, private and inherited, below the engine's own base classes.
		static FieldInfo[] Fields(Type type) {
			if (fieldCache.TryGetValue(type, out FieldInfo[] fields)) return fields;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			return fieldCache[type] = list.ToArray();
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map) {
			foreach (FieldInfo f in Fields(src.GetType()))
				if (CopyValue(f.GetValue(src), map, out object v)) f.SetValue(dst, v);
		}

		// Value types and strings as they are; Objects remapped into the copy (others kept); arrays, List<> and the game's
		// [Serializable] classes copied deeply; anything Unity would not serialize (delegates, dictionaries...) keeps the copy's own initial value.
		static bool CopyValue(object v, Dictionary<object, object> map, out object result) {
			result = v;
			if (v == null || v is string || v is Type || v.GetType().IsValueType) return true;
			if (v is Object o) { if (map.TryGetValue(o, out object m)) result = m; return true; }
			if (v is Delegate) return false;
			if (map.TryGetValue(v, out object done)) { result = done; return true; }
			Type t = v.GetType();
			if (v is Array a) {
				var c = (Array)a.Clone();
				map[v] = c;
				if (a.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map, out object e) ? e : null, i);
				result = c;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var s = (IList)v;
				var c = (IList)Activator.CreateInstance(t, s.Count);
				map[v] = c;
				foreach (object e in s) c.Add(CopyValue(e, map, out object x) ? x : null);
				result = c;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System")) {
				object c = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = c;
				CopyFields(v, c, map);
				result = c;
				return true;
			}
			return false;
		}
	}

	public class ScriptableObject : Object {
		/// <summary>
		/// Only the constructor runs here, with no Awake or OnEnable, unlike Unity's
		/// CreateInstance, which calls both.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public class MissingComponentException : SystemException {
		public MissingComponentException() { }
		public MissingComponentException(string message) : base(message) { }
	}
}

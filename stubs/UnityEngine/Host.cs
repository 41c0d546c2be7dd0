// Stand-in for UnityEngine (engine core): the host that Unity's player was: the world of objects, messages by reflection, frames, scenes, and the player loop (commands on stdin).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
	internal enum Msg { Awake, OnEnable, OnDisable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDestroy, OnApplicationPause, OnApplicationQuit }

	// The Unity messages of a component type, found whatever their access, in the type or its bases.
	internal sealed class Messages {
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Messages> byType = new();
		static readonly Dictionary<(Type, string), MethodInfo[]> byName = new();
		readonly MethodInfo[] methods;

		Messages(Type type) {
			methods = Enum.GetNames<Msg>().Select(n => Find(type, n, n == "OnApplicationPause" ? new[] { typeof(bool) } : Type.EmptyTypes)).ToArray();
		}
		internal MethodInfo this[Msg m] { get { return methods[(int)m]; } }
		internal static Messages For(Type type) {
			if (!byType.TryGetValue(type, out Messages m)) byType[type] = m = new Messages(type);
			return m;
		}
		static MethodInfo Find(Type type, string name, Type[] args) {
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType) {
				MethodInfo m = t.GetMethod(name, Declared, null, args, null);
				if (m != null) return m;
			}
			return null;
		}
		// The methods of that name with at most one parameter, most derived first.
		internal static MethodInfo[] Named(Type type, string name) {
			if (byName.TryGetValue((type, name), out MethodInfo[] found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				list.AddRange(t.GetMethods(Declared).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			return byName[(type, name)] = list.ToArray();
		}
	}

	public static class Host {
		internal static readonly List<GameObject> objects = new();
		internal static readonly List<Component> components = new();
		internal static readonly List<Component> pendingStart = new();
		static readonly Dictionary<Type, List<Component>> byType = new();
		static readonly Dictionary<Type, List<Component>[]> byAskedType = new();
		// Per frame message (FixedUpdate, Update, LateUpdate, OnGUI): the components whose type has it, in creation order.
		static readonly Dictionary<Msg, List<Component>> receivers = new[] { Msg.FixedUpdate, Msg.Update, Msg.LateUpdate, Msg.OnGUI }.ToDictionary(m => m, m => new List<Component>());
		static bool dirty; // something was destroyed: the lists drop it at the end of the frame
		internal static readonly List<Coroutine> coroutines = new();
		internal static readonly List<Object> toDestroy = new();
		internal static readonly List<(Object obj, double at)> delayedDestroys = new();
		internal static readonly List<(string name, Action build)> scenes = new();
		internal static int? pendingLoad;
		internal static int frame;
		internal static bool quitRequested;
		static bool quitSent;
		// Other stand-ins clear their own statics here (Host.Reset calls it last).
		internal static event Action onReset;

		public static List<string> Log { get; } = new();

		internal static void Add(Component c) {
			components.Add(c);
			if (c is not Transform) pendingStart.Add(c);
			if (!byType.TryGetValue(c.GetType(), out List<Component> list)) {
				byType[c.GetType()] = list = new List<Component>();
				byAskedType.Clear();
			}
			list.Add(c);
			foreach (KeyValuePair<Msg, List<Component>> r in receivers)
				if (c.messages[r.Key] != null) r.Value.Add(c);
		}
		// The lists of live components whose type is the asked one or derives from it (FindObjectsOfType).
		internal static List<Component>[] ComponentsOf(Type type) {
			if (!byAskedType.TryGetValue(type, out List<Component>[] lists))
				byAskedType[type] = lists = byType.Where(p => type.IsAssignableFrom(p.Key)).Select(p => p.Value).ToArray();
			return lists;
		}

		// Scene index = registration order; registering a name again replaces its build.
		public static void RegisterScene(string name, Action build) {
			int i = scenes.FindIndex(s => s.name == name);
			if (i >= 0) scenes[i] = (name, build);
			else scenes.Add((name, build));
		}

		// For Resources.Load/LoadAll. A GameObject becomes a prefab asset: out of the scene (no messages, not found, kept across
		// levels, not shown); Instantiate makes live copies. Build it inactive, register it, then SetActive(true) if copies must be active.
		public static void RegisterResource(string path, Object asset) {
			if (asset is GameObject g) {
				bool was = g.activeInHierarchy;
				Vector3 position = g.transform.position;
				Quaternion rotation = g.transform.rotation;
				g.transform.Adopt(null);
				g.asset = true;
				g.transform.position = position;
				g.transform.rotation = rotation;
				if (was) Sleep(g);
			}
			Resources.Register(path, asset);
		}

		// An empty world: every object dropped without messages, engine statics cleared, scenes kept, data in dataPath.
		public static void Reset(string dataPath) {
			foreach (GameObject g in objects) Forget(g);
			objects.Clear(); components.Clear(); pendingStart.Clear(); coroutines.Clear(); byType.Clear(); byAskedType.Clear();
			foreach (List<Component> list in receivers.Values) list.Clear();
			toDestroy.Clear(); delayedDestroys.Clear(); Log.Clear();
			pendingLoad = null;
			frame = 0;
			quitRequested = quitSent = false;
			foreach ((string p, Object asset) in Resources.registry) Forget(asset);
			Resources.Reset();
			// Random restarts from seed 0 on every reset, so each run draws the same sequence;
			// Unity's player starts from a different seed on each launch.
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Camera.Reset(); Random.InitState(0);
			Application.dataPath = dataPath;
			Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			Application.targetFrameRate = -1;
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
			dirty = false;
			onReset?.Invoke();
		}
		static void Forget(Object o) {
			o.destroyed = true;
			dirty = true;
			if (o is GameObject g) {
				foreach (Component c in g.components) c.destroyed = true;
				foreach (Transform child in g.transform.children) Forget(child.gameObject);
			}
		}

		public static void LoadScene(string name) {
			Application.LoadLevel(name);
			Frame();
		}

		public static void Wait(float seconds) {
			for (int i = (int)Math.Round(seconds * 60.0); i > 0; i--) Frame();
		}

		// Start, fixed steps (FixedUpdate, physics), Update, coroutines, LateUpdate, OnGUI, end of frame (destroys, then a level load).
		public static void Frame() {
			frame++;
			Input.BeginFrame();
			Time.Advance();
			StartPass();
			while (Time.FixedStepDue()) {
				Time.inFixedStep = true;
				Phase(Msg.FixedUpdate);
				try { Physics2D.Simulate(Time.fixedDeltaTime); }
				catch (Exception e) { Debug.LogException(e); }
				Time.inFixedStep = false;
				Coroutine.Run(Resume.FixedUpdate);
				StartPass();
			}
			StartPass();
			Phase(Msg.Update);
			Coroutine.Run(Resume.NextFrame);
			Coroutine.Run(Resume.Seconds);
			Phase(Msg.LateUpdate);
			Phase(Msg.OnGUI);
			Coroutine.Run(Resume.EndOfFrame);
			EndOfFrame();
		}

		static void StartPass() {
			for (int i = 0; i < pendingStart.Count; i++) {
				Component c = pendingStart[i];
				if (c.started || c.destroyed || !c.live) continue;
				c.started = true;
				Call(c, Msg.Start);
			}
			pendingStart.RemoveAll(c => c.started || c.destroyed);
		}

		static void Phase(Msg msg) {
			List<Component> list = receivers[msg];
			int n = list.Count;
			for (int i = 0; i < n; i++) {
				Component c = list[i];
				if (c.started && c.live && !c.destroyed) Call(c, msg);
			}
		}

		static void EndOfFrame() {
			for (int i = delayedDestroys.Count - 1; i >= 0; i--)
				if (delayedDestroys[i].at <= Time.now) { toDestroy.Add(delayedDestroys[i].obj); delayedDestroys.RemoveAt(i); }
			DestroyPending();
			if (pendingLoad is int index) {
				pendingLoad = null;
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.parent is null && !g.asset && !g.keep) DestroyNow(g);
				Application.loadedLevelName = scenes[index].name;
				Application.loadedLevel = index;
				try { scenes[index].build(); }
				catch (Exception e) { Debug.LogException(e); }
				DestroyPending(); // what the new scene's Awakes destroyed goes before any Start
			}
			coroutines.RemoveAll(c => c.done);
			if (!dirty) return;
			dirty = false;
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
			foreach (List<Component> list in byType.Values.Concat(receivers.Values)) list.RemoveAll(c => c.destroyed);
		}

		static void DestroyPending() {
			while (toDestroy.Count > 0) {
				Object[] now = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in now) DestroyNow(o);
			}
		}

		internal static void Call(Component c, Msg msg, params object[] args) {
			MethodInfo m = c.messages[msg];
			if (m != null) Invoke(c, m, args.Length == 0 ? null : args);
		}
		static void Invoke(Component c, MethodInfo m, object[] args) {
			try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// Awake (first time) then OnEnable, for every component of the newly active objects under root, in creation order.
		internal static void Wake(GameObject root) {
			var list = new List<Component>();
			CollectActive(root, list);
			foreach (Component c in list.OrderBy(c => c.GetInstanceID())) WakeOne(c);
		}
		static void CollectActive(GameObject g, List<Component> list) {
			if (!g.activeInHierarchy) return;
			list.AddRange(g.components);
			foreach (Transform child in g.transform.children) CollectActive(child.gameObject, list);
		}
		internal static void WakeOne(Component c) {
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Call(c, Msg.Awake); }
			if (!c.live && c.isOn && !c.destroyed && c.go.activeInHierarchy) { c.live = true; Call(c, Msg.OnEnable); }
		}

		// OnDisable for the components under root that were live; their coroutines stop.
		internal static void Sleep(GameObject root) {
			var list = new List<Component>();
			CollectAll(root, list);
			foreach (Coroutine co in coroutines)
				if (list.Contains(co.owner)) co.done = true;
			foreach (Component c in list.OrderBy(c => c.GetInstanceID()))
				if (c.live) { c.live = false; Call(c, Msg.OnDisable); }
		}
		static void CollectAll(GameObject g, List<Component> list) {
			list.AddRange(g.components);
			foreach (Transform child in g.transform.children) CollectAll(child.gameObject, list);
		}

		// OnDisable, then OnDestroy for those that woke, then gone (== null).
		internal static void DestroyNow(Object o) {
			if (Object.IsNull(o)) return;
			if (o is GameObject g) {
				var list = new List<Component>();
				CollectAll(g, list);
				foreach (Coroutine co in coroutines)
					if (list.Contains(co.owner)) co.done = true;
				foreach (Component c in list)
					if (c.live) { c.live = false; Call(c, Msg.OnDisable); }
				foreach (Component c in list)
					if (c.awoken && !c.destroyed) Call(c, Msg.OnDestroy);
				if (g.destroyed) return;
				g.transform.Adopt(null);
				Forget(g);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c) {
				foreach (Coroutine co in coroutines)
					if (ReferenceEquals(co.owner, c)) co.done = true;
				if (c.live) { c.live = false; Call(c, Msg.OnDisable); }
				if (c.awoken && !c.destroyed) Call(c, Msg.OnDestroy);
				c.destroyed = true;
				dirty = true;
				c.go.components.Remove(c);
			}
			else o.destroyed = true;
		}

		// SendMessage: to every component; prefers a one-parameter method that takes the value, else a parameterless one.
		internal static void Send(GameObject g, string name, object value, bool hasValue, SendMessageOptions options) {
			if (Object.IsNull(g) || !g.activeInHierarchy) return;
			bool received = false;
			foreach (Component c in g.components.ToArray()) {
				if (c.destroyed) continue;
				MethodInfo[] found = Messages.Named(c.GetType(), name);
				MethodInfo m = found.FirstOrDefault(x => hasValue && x.GetParameters().Length == 1 && Accepts(x.GetParameters()[0].ParameterType, value))
					?? found.FirstOrDefault(x => x.GetParameters().Length == 0) ?? found.FirstOrDefault();
				if (m == null) continue;
				received = true;
				Type p = m.GetParameters().FirstOrDefault()?.ParameterType;
				object arg = p == null ? null : hasValue && Accepts(p, value) ? value : p.IsValueType ? Activator.CreateInstance(p) : null;
				Invoke(c, m, p == null ? null : new[] { arg });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static bool Accepts(Type p, object value) { return value == null ? !p.IsValueType : p.IsInstanceOfType(value); }

		static IEnumerable<GameObject> Roots() {
			return objects.Where(g => !g.destroyed && !g.asset && g.transform.parent is null);
		}

		// The object at a hierarchy path from a root ("Menu/Views/Main/Play"), active or not.
		public static GameObject Find(string path) {
			string[] parts = path.Trim('/').Split('/', 2);
			foreach (GameObject root in Roots().ToArray()) {
				if (root.name != parts[0]) continue;
				Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
				if (t is not null) return t.gameObject;
			}
			return null;
		}

		// The active hierarchy under path (or all roots), two spaces a level; each component's ShowInfo in brackets.
		public static string Show(string path = null) {
			var sb = new StringBuilder();
			if (string.IsNullOrEmpty(path))
				foreach (GameObject root in Roots().ToArray()) ShowTree(root, 0, sb);
			else {
				GameObject g = Find(path);
				if (g is null) sb.AppendLine("(nothing at " + path + ")");
				else if (!g.activeInHierarchy) sb.AppendLine(g.name + " (inactive)");
				else ShowTree(g, 0, sb);
			}
			return sb.ToString();
		}
		static void ShowTree(GameObject g, int depth, StringBuilder sb) {
			if (!g.activeInHierarchy || (g.hideFlags & HideFlags.HideInHierarchy) != 0) return;
			sb.Append(' ', depth * 2).Append(g.name);
			foreach (Component c in g.components) {
				string info = c.ShowInfo();
				if (info != null) sb.Append(" [").Append(info).Append(']');
			}
			sb.AppendLine();
			foreach (Transform child in g.transform.children) ShowTree(child.gameObject, depth + 1, sb);
		}

		// One player-loop command; false once the game quits.
		public static bool Execute(string command) {
			string line = command.Trim();
			if (line == "" || line.StartsWith("#")) return true;
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Substring(w[0].Length).Trim();
			try {
				switch (w[0]) {
					case "wait": Wait(Num(w[1])); break;
					case "tap": Tap(rest); break;
					case "touch" when w[1] == "down": Input.TouchDown(Num(w[2]), Num(w[3]), Finger(w, 4)); break;
					case "touch" when w[1] == "move": Input.TouchMove(Num(w[2]), Num(w[3]), Finger(w, 4)); break;
					case "touch" when w[1] == "up": Input.TouchUp(Finger(w, 2)); break;
					case "touch" when w[1] == "cancel": Input.TouchUp(Finger(w, 2), TouchPhase.Canceled); break;
					case "key": Input.Key(Enum.Parse<KeyCode>(w[1], true)); break;
					case "axis": Input.SetAxis(string.Join(" ", w.Skip(1).Take(w.Length - 2)), Num(w[^1])); break;
					case "accel": Input.acceleration = new Vector3(Num(w[1]), Num(w[2]), Num(w[3])); break;
					case "show": Console.Write(Show(rest)); break;
					case "quit": quitRequested = true; break;
					default: Debug.LogError("Unknown command: " + line); break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) {
				Debug.LogError("Bad command: " + line);
			}
			Console.Out.Flush();
			if (!quitRequested) return true;
			if (!quitSent) { quitSent = true; Quit(); }
			return false;
		}
		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
		static int Finger(string[] w, int i) { return w.Length > i ? int.Parse(w[i], CultureInfo.InvariantCulture) : 0; }

		// A tk2dUIItem is clicked (then one frame); anything else gets a touch that begins and ends at its position (two frames).
		static void Tap(string path) {
			GameObject g = Find(path);
			if (g is null) { Debug.LogError("tap: nothing at " + path); return; }
			Component item = g.components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == "tk2dUIItem");
			if (item != null) {
				try { item.GetType().GetMethod("SimulateClick").Invoke(item, BindingFlags.DoNotWrapExceptions, null, null, null); }
				catch (Exception e) { Debug.LogException(e); }
				Frame();
				return;
			}
			Vector3 p = g.transform.position;
			Input.TouchDown(p.x, p.y);
			Input.TouchUp();
			while (Input.pending) Frame();
		}

		static void Quit() {
			foreach (Component c in components.ToArray())
				if (!c.destroyed && c.go.activeInHierarchy) Call(c, Msg.OnApplicationPause, true);
			foreach (Component c in components.ToArray())
				if (!c.destroyed && c.go.activeInHierarchy) Call(c, Msg.OnApplicationQuit);
		}

		// The player loop: one command a line until quit or the end of input (which quits too).
		public static void Run(TextReader input) {
			string line;
			while ((line = input.ReadLine()) != null)
				if (!Execute(line)) return;
			Execute("quit");
		}
	}
}

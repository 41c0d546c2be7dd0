// Stand-in for UnityEngine (animation): Animator (parameters and a plain state controller), AnimatorStateInfo, RuntimeAnimatorController, StateMachineBehaviour, legacy Animation/AnimationState.
// The plain controller, for the start classes:
//   animator.runtimeAnimatorController = new RuntimeAnimatorController()
//       .AddState("Hidden")
//       .AddState("Show", a => a.GetBool("Visible"))
//       .AddState("Hide", a => !a.GetBool("Visible") && a.GetCurrentAnimatorStateInfo(0).IsName("Show"), 0.5f, "Hidden")
//       .AddBehaviour(new StateMachineEvents());
// - AddState(string name, Func<Animator, bool> condition = null, float length = 0f, string next = null): the first state added is the
//   entry state, entered at the animator's first frame. After every parameter change and every frame, the first state (in order added)
//   other than the current one whose condition holds is entered, again until none holds (at most 32 in a row). A state without a
//   condition is entered only as the entry or as a `next`. A state with a length and a next goes to next after length seconds of
//   animator time (Time.deltaTime * speed). Conditions read triggers with GetBool; the triggers a condition saw set are reset when its
//   state is entered. A condition may test the current state with a.GetCurrentAnimatorStateInfo(0).IsName(...).
// - Entering a state calls OnStateExit (old state) then OnStateEnter (new) on the behaviours, shortNameHash = Animator.StringToHash(name),
//   fullPathHash = StringToHash("Base Layer." + name), layerIndex 0. One layer: every layer index reports the current state.
// - AddBehaviour(StateMachineBehaviour b): b gets the enter/exit of every state. Each Animator works on its own copies of the
//   behaviours (new instances of b's type with b's value, string and Object fields; made when the controller is set, and afresh
//   for an Instantiate copy); GetBehaviour<T>/GetBehaviours<T> return them (null/empty without a controller).
// Set the controller once, before the scripts' Awake calls GetBehaviour: setting it again starts over with new copies.
// Without a controller, or while the animator is disabled or inactive, parameters are only stored.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {
	public struct AnimatorStateInfo {
		readonly string name;
		public readonly int shortNameHash, fullPathHash;
		public readonly float normalizedTime, length;
		public int nameHash { get { return fullPathHash; } }

		internal AnimatorStateInfo(string name, float time, float length) {
			this.name = name;
			shortNameHash = Animator.StringToHash(name);
			fullPathHash = Animator.StringToHash("Base Layer." + name);
			this.length = length;
			normalizedTime = length > 0f ? time / length : 0f;
		}

		public bool IsName(string n) { return name != null && (n == name || n == "Base Layer." + name); }
	}

	public abstract class StateMachineBehaviour : ScriptableObject {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }

		// A new instance of the same type with this one's settings (value, string and Object fields); other fields start afresh.
		internal StateMachineBehaviour Copy() {
			var copy = (StateMachineBehaviour)Activator.CreateInstance(GetType(), true);
			for (Type t = GetType(); t != typeof(StateMachineBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(copy, f.GetValue(this));
			return copy;
		}
	}

	public class RuntimeAnimatorController : Object {
		internal class State {
			public string name, next;
			public Func<Animator, bool> condition;
			public float length;
		}

		internal readonly List<State> states = new List<State>();
		internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

		public RuntimeAnimatorController AddState(string name, Func<Animator, bool> condition = null, float length = 0f, string next = null) {
			states.Add(new State { name = name, condition = condition, length = length, next = next });
			return this;
		}

		public RuntimeAnimatorController AddBehaviour(StateMachineBehaviour behaviour) {
			behaviours.Add(behaviour);
			return this;
		}
	}

	public class Animator : Behaviour {
		public float speed = 1f;
		RuntimeAnimatorController controller;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		HashSet<string> triggers = new HashSet<string>();

		// The running state, made from the controller on first use: a copied Animator (Instantiate) starts its own afresh.
		class Run {
			public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
			public List<string> seenTriggers = new List<string>();
			public RuntimeAnimatorController.State current;
			public float time;
			public bool started, busy, reading;
		}
		Run run;

		Run R {
			get {
				if (run == null) {
					run = new Run();
					if (controller != null) foreach (StateMachineBehaviour b in controller.behaviours) run.behaviours.Add(b.Copy());
				}
				return run;
			}
		}

		public RuntimeAnimatorController runtimeAnimatorController {
			get { return controller; }
			set { controller = value; run = null; }
		}

		public static int StringToHash(string name) {
			uint h = 2166136261;
			foreach (char ch in name) { h ^= ch; h *= 16777619; }
			return (int)h;
		}

		public void SetBool(string name, bool value) { Set(name, value); }
		public void SetInteger(string name, int value) { Set(name, value); }
		public void SetTrigger(string name) { triggers.Add(name); Set(name, true); }
		public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

		public bool GetBool(string name) {
			if (!parameters.TryGetValue(name, out object v) || v is not bool b) return false;
			if (b && run != null && run.reading && triggers.Contains(name)) run.seenTriggers.Add(name);
			return b;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			RuntimeAnimatorController.State s = R.current;
			return s == null ? default : new AnimatorStateInfo(s.name, R.time, s.length);
		}

		public T GetBehaviour<T>() where T : StateMachineBehaviour {
			foreach (StateMachineBehaviour b in R.behaviours) if (b is T t) return t;
			return null;
		}

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour {
			var list = new List<T>();
			foreach (StateMachineBehaviour b in R.behaviours) if (b is T t) list.Add(t);
			return list.ToArray();
		}

		void Set(string name, object value) {
			parameters[name] = value;
			Evaluate();
		}

		void Update() {
			if (controller == null || controller.states.Count == 0) return;
			Run r = R;
			r.busy = true;
			try {
				if (!r.started) {
					r.started = true;
					Enter(controller.states[0]);
				} else {
					r.time += Time.deltaTime * speed;
					RuntimeAnimatorController.State s = r.current;
					if (s.length > 0f && s.next != null && r.time >= s.length) {
						RuntimeAnimatorController.State next = controller.states.Find(x => x.name == s.next);
						if (next != null) Enter(next);
					}
				}
			} finally { r.busy = false; }
			Evaluate();
		}

		void Evaluate() {
			Run r = R;
			if (controller == null || !r.started || r.busy || !enabled || !gameObject.activeInHierarchy) return;
			r.busy = true;
			try {
				for (int n = 0; n < 32; n++) {
					RuntimeAnimatorController.State to = null;
					foreach (RuntimeAnimatorController.State s in controller.states) {
						if (s == r.current || s.condition == null) continue;
						r.seenTriggers.Clear();
						r.reading = true;
						try { if (s.condition(this)) { to = s; break; } } finally { r.reading = false; }
					}
					if (to == null) break;
					foreach (string t in r.seenTriggers) parameters[t] = false;
					Enter(to);
				}
			} finally { r.busy = false; }
		}

		void Enter(RuntimeAnimatorController.State to) {
			Run r = R;
			StateMachineBehaviour[] all = r.behaviours.ToArray();
			if (r.current != null) {
				AnimatorStateInfo old = GetCurrentAnimatorStateInfo(0);
				foreach (StateMachineBehaviour b in all) b.OnStateExit(this, old, 0);
			}
			r.current = to;
			r.time = 0f;
			AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
			foreach (StateMachineBehaviour b in all) b.OnStateEnter(this, info, 0);
		}

		internal override string ShowInfo() {
			var parts = new List<string>();
			if (run?.current != null) parts.Add("state=" + run.current.name);
			var names = new List<string>(parameters.Keys);
			names.Sort(StringComparer.Ordinal);
			foreach (string k in names) {
				object v = parameters[k];
				if (triggers.Contains(k) && !(bool)v) continue;
				parts.Add(k + "=" + (v is bool b ? (b ? "true" : "false") : Convert.ToString(v, CultureInfo.InvariantCulture)));
			}
			return parts.Count == 0 ? null : string.Join(" ", parts);
		}
	}

	public class AnimationState {
		public float length, time;
	}

	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue(name, out AnimationState s)) states[name] = s = new AnimationState();
				return s;
			}
		}

		public bool Play(string name) {
			this[name].time = 0f;
			return true;
		}
	}
}

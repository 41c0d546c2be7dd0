// Stand-in for UnityEngine (engine core): coroutines and their yield instructions (null or any value: next frame; WaitForSeconds in scaled time; WaitForEndOfFrame; WaitForFixedUpdate; a Coroutine or a nested IEnumerator: until it ends).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	internal enum Resume { NextFrame, Seconds, EndOfFrame, FixedUpdate, Child }

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		IEnumerator routine;
		internal bool done;
		internal Resume resume;
		double until;
		int frame;
		readonly List<Coroutine> waiters = new();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine { owner = owner, routine = routine };
			Host.coroutines.Add(c);
			c.Step();
			return c;
		}

		void Step() {
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { Finish(); return; }
			frame = Host.frame;
			switch (routine.Current) {
				case WaitForSeconds w: resume = Resume.Seconds; until = Time.now + w.seconds; break;
				case WaitForEndOfFrame: resume = Resume.EndOfFrame; break;
				case WaitForFixedUpdate: resume = Resume.FixedUpdate; break;
				case Coroutine other: Await(other); break;
				case IEnumerator nested: Await(Start(owner, nested)); break;
				default: resume = Resume.NextFrame; break;
			}
		}

		void Await(Coroutine other) {
			if (other.done) { resume = Resume.NextFrame; return; }
			resume = Resume.Child;
			other.waiters.Add(this);
		}

		// The one that waited on this one goes on at once.
		void Finish() {
			done = true;
			foreach (Coroutine w in waiters)
				if (!w.done && w.Alive()) w.Step();
		}

		bool Alive() {
			if (!Object.IsNull(owner) && owner.gameObject.activeInHierarchy) return true;
			done = true;
			return false;
		}

		// Resumes every coroutine that waits for this point of the frame and yielded before it.
		internal static void Run(Resume point) {
			var ready = new List<Coroutine>();
			foreach (Coroutine c in Host.coroutines) {
				if (c.done || c.resume != point) continue;
				if ((point == Resume.NextFrame || point == Resume.Seconds) && c.frame == Host.frame) continue;
				if (point == Resume.Seconds && Time.now < c.until) continue;
				ready.Add(c);
			}
			foreach (Coroutine c in ready)
				if (!c.done && c.Alive()) c.Step();
		}
	}
}

/*
 * Singleton that runs a callback once more than the given seconds of scaled game time have passed,
 * polled each frame by a coroutine; the callback must be non-null.
 */
using System.Collections;
using UnityEngine;

using Lib.GameEngine.States;


namespace Lib.Utils {
	public class TimeUtils : GameBehaviour {

		public static TimeUtils instance;

		public delegate void OnDelayEnded();

		internal void Awake() {
			instance = this;
		}

		public void Delay(float time, OnDelayEnded callBack) {
			StartCoroutine(DelayLoop(time, callBack));
		}

		private IEnumerator DelayLoop(float time, OnDelayEnded callBack) {

			float _t0 = Time.time;

			while (Time.time - _t0 <= time) {
				yield return 0;
			}

			callBack();
		}
	}
}

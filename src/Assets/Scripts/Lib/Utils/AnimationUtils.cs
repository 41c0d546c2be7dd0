/*
 * Plays a named legacy Animation state and drives its time from a coroutine on this component.
 * Time follows unscaled real seconds up to 60% of the clip length, then the optional callback
 * runs.
 */
using System.Collections;
using UnityEngine;

namespace Lib.Utils {

	public class AnimationUtils : MonoBehaviour {

		public delegate void OnAnimationEnded();

		public void PlayAnimation(Animation animation, string state, OnAnimationEnded CallBack) {
			StartCoroutine(AnimationLoop(animation, state, CallBack));
		}

		private IEnumerator AnimationLoop(Animation animation, string state, OnAnimationEnded CallBack) {

			animation.Play(state);

			float _t0 = Time.realtimeSinceStartup;
			float _tx = 0;
			float _tz = animation[state].length * 0.6f;

			// A zero-length clip makes _tz zero, so the loop is skipped and the callback fires at
			// once.
			while (_tx < _tz) {

				_tx = Mathf.Clamp(Time.realtimeSinceStartup - _t0, 0, _tz);
				animation[state].time = _tx / _tz * _tz;

				yield return 0;
			}

			if (CallBack != null) {
				CallBack();
			}
		}
	}
}

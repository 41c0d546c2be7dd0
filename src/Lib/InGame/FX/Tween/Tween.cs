/*
 * Animates float or Vector3 values over time for one object, each tween stored under a string key.
 * Animate builds a TweenFloat or TweenVector3 and registers it; every frame VUpdate advances each
 * running tween's clock, clamps elapsed time to [0, duration], passes start, total change, elapsed
 * and duration to the chosen easing function and hands the result to the Apply delegate. A tween
 * that reaches either end, or is stopped, is removed and raises OnTweenCompleted with its key. The
 * static easing functions all share that four-argument signature.
 */
using System.Collections.Generic;
using Lib.GameEngine.States;
using UnityEngine;

namespace Lib.InGame.FX.Tween
{
	public delegate void OnTweenCompletedHandler(string key);
	public delegate void ApplyVector3Handler (Vector3 value);
	public delegate void ApplyFloatHandler (float value);
	/// <summary>
	/// Arguments are start value, total change, elapsed time and duration.
	/// </summary>
	public delegate float InterpolateHandler (float b, float c, float t, float d);

	internal abstract class Tween
	{
		internal bool alive;
		internal bool pause;
		internal string key;
		internal InterpolateHandler Interpolation;
		/// <summary>
		/// it is the running clock, t0 its start, tx elapsed time (it - t0), tt the duration and ts
		/// the clock speed: 1 forward, -1 rewinding.
		/// </summary>
		internal float it;
		internal float t0;
		internal float tx;
		internal float tt;
		internal float ts;

		public Tween (string key, float duration, InterpolateHandler Interpolation)
		{
			this.key = key;
			this.Interpolation = Interpolation;
			this.tt = duration;
			WakeUp ();
		}
		
		internal abstract void ApplyInterpolation ();

		/// <summary>
		/// Sets the clock to the current time so elapsed time starts at zero.
		/// </summary>
		internal void WakeUp ()
		{
			alive = true;
			pause = false;
			it = Time.time;
			t0 = Time.time;
			tx = 0f;
			ts = 1f;
		}
	}			

	internal class TweenFloat : Tween
	{
		internal float from;
		internal float to;
		internal ApplyFloatHandler Apply;

		private float v0;
		private float vx;
		private float vt;

		public TweenFloat (string key, float duration, InterpolateHandler Interpolation, float from, float to, ApplyFloatHandler Apply) : base (key, duration, Interpolation) 
		{
			this.from = from;
			this.to = to;
			this.Apply = Apply;

			v0 = from;
			vx = 0f;
			// Stores the change rather than the target, e.g. from 2 to 5 gives 3; Linear at half
			// the duration then yields 3.5.
			vt = to - from;
		}

		internal override void ApplyInterpolation() {
			vx = Interpolation (v0, vt, tx, tt);
			Apply (vx);
		}
	}

	internal class TweenVector3 : Tween
	{
		internal Vector3 from;
		internal Vector3 to;
		internal ApplyVector3Handler Apply;

		private float x0;
		private float dx;

		private float y0;
		private float dy;
		
		private float z0;
		private float dz;
		
		private Vector3 vx;

		public TweenVector3 (string key, float duration, InterpolateHandler Interpolation, Vector3 from, Vector3 to, ApplyVector3Handler Apply) : base (key, duration, Interpolation) 
		{
			this.from = from;
			this.to = to;
			this.Apply = Apply;

			x0 = from.x;
			dx = to.x - from.x;
			
			y0 = from.y;
			dy = to.y - from.y;
			
			z0 = from.z;
			dz = to.z - from.z;
			
			vx = Vector3.zero;
		}

		/// <summary>
		/// Each axis is eased separately with the same function and elapsed time.
		/// </summary>
		internal override void ApplyInterpolation() {
			vx.x = Interpolation(x0, dx, tx, tt);
			vx.y = Interpolation(y0, dy, tx, tt);
			vx.z = Interpolation(z0, dz, tx, tt);
			Apply (vx);
		}
	}

	public class Tweenable : GameBehaviour, ITweenable
	{
		public event OnTweenCompletedHandler OnTweenCompleted;

		private IDictionary<string, Tween> m_tweens;

		internal override void VAwake ()
		{
			m_tweens = new Dictionary<string, Tween>();
		}

		internal override void VUpdate ()
		{
			// Ending tweens are collected and removed after the loop, because removing from the
			// dictionary while enumerating it throws.
			List<Tween> aEndingTweens = new List<Tween>();

			foreach (KeyValuePair<string, Tween> vTween in m_tweens) {
				Tween tween = vTween.Value;
				if (tween.alive && !tween.pause) {
					// Advancing by deltaTime instead of reading Time.time means paused frames are
					// not counted when the tween resumes.
					tween.it += Time.deltaTime * tween.ts;
					tween.tx = tween.it - tween.t0;
					// Clamping before applying makes the final frame land exactly on the end
					// value, or on the start value when rewinding.
					if (tween.tx > tween.tt) {
						tween.tx = tween.tt;
						aEndingTweens.Add(tween);
					} else if (tween.tx < 0f) {
						tween.tx = 0f;
						aEndingTweens.Add(tween);
					}

					tween.ApplyInterpolation();
				}
			}
			
			for (int i = 0; i < aEndingTweens.Count; i++) {
				EndTween(aEndingTweens[i]);
			}
		}

		/// <summary>
		/// If the key is already in use the new tween is dropped with a warning and the running one
		/// continues.
		/// </summary>
		public void Animate (string key, ApplyVector3Handler Apply, Vector3 from, Vector3 to, float duration, InterpolateHandler Interpolation)
		{
			TweenVector3 tween = new TweenVector3 (key, duration, Interpolation, from, to, Apply);
			RegisterTween (tween);
		}

		public void Animate (string key, ApplyFloatHandler Apply, float from, float to, float duration, InterpolateHandler Interpolation)
		{
			TweenFloat tween = new TweenFloat (key, duration, Interpolation, from, to, Apply);
			RegisterTween (tween);
		}

		/// <summary>
		/// Ended tweens are removed, so this also returns false after completion.
		/// </summary>
		public bool IsTweenAlive (string key) {
			if (m_tweens.ContainsKey(key)) {
				return m_tweens[key].alive;
			}
			return false;
		}

		public void Stop () {
			// Iterates a copy because EndTween removes entries; every stopped tween also raises
			// OnTweenCompleted.
			foreach (KeyValuePair<string, Tween> vTween in new List<KeyValuePair<string, Tween>>(m_tweens)) {
				vTween.Value.alive = false;
				EndTween (vTween.Value);
			}
		}

		public void Stop (string key) {
			if (m_tweens.ContainsKey(key)) {
				m_tweens[key].alive = false;
				EndTween(m_tweens[key]);
			}
		}
		
		public void Pause () {
			foreach (KeyValuePair<string, Tween> vTween in m_tweens) {
				vTween.Value.pause = true;
			}
		}

		public void Pause (string key) {
			if (m_tweens.ContainsKey(key)) {
				m_tweens[key].pause = true;
			}
		}
		
		public void Resume () {
			foreach (KeyValuePair<string, Tween> vTween in m_tweens) {
				vTween.Value.pause = false;
			}
		}

		public void Resume (string key) {
			if (m_tweens.ContainsKey(key)) {
				m_tweens[key].pause = false;
			}
		}

		/// <summary>
		/// A negative speed runs the clock back; e.g. a tween 3 s in reaches elapsed time 0 after 3
		/// s, applies its start value and ends rather than replaying.
		/// </summary>
		public void Rewind () {
			foreach (KeyValuePair<string, Tween> vTween in m_tweens) {
				vTween.Value.ts = -1f;
			}
		}

		public void Rewind (string key) {
			if (m_tweens.ContainsKey(key)) {
				m_tweens[key].ts = -1f;
			}
		}

		/// <summary>
		/// These setters fit ApplyVector3Handler, so they can be passed straight to Animate.
		/// </summary>
		public void Rotation (Vector3 rotation)
		{
			transform.eulerAngles = rotation;
		}
		
		public void Position (Vector3 position)
		{
			transform.position = position;
		}

		public void LocalPosition (Vector3 position)
		{
			transform.localPosition = position;
		}
		
		public void LocalScale (Vector3 scale)
		{
			transform.localScale = scale;
		}

		private void RegisterTween (Tween tween) {
			if (!m_tweens.ContainsKey(tween.key)) {
				m_tweens.Add(tween.key, tween);
			} else {
				GameManager.instance.LogWarning("Tween on " + gameObject.name + " already contains a tween registered with key : " + tween.key + ".", this);
			}
		}

		private void UnregisterTween (string key) {
			m_tweens.Remove(key);
		}
		
		private void EndTween (Tween tween) {
			UnregisterTween (tween.key);

			if (OnTweenCompleted != null) {
				OnTweenCompleted(tween.key);
			}
		}

		#region Interpolations
		
		/** 
		 * Linear method returns a number that's represented the total distance times a 
		 * specified amount. This amount value will always pass through the middle during
		 * interpolation. If a value of 0.0 is given then the first value is returned,
		 * while 1.0 would return the final value set as a result.
		*/
		public static float Linear (float start, float distance, float time, float duration)
		{
			// Example: start 0, distance 10, time 2 of 4 gives 5.
			return distance * time / duration + start;
		}
		
		public static float EaseInQuad (float start, float distance, float time, float duration) {
			// Elapsed time is normalized to 0..1, and anything past the duration counts as 1.
			time = time > duration ? 1 : time / duration;
			return distance * time * time + start;
		}
		
		public static float EaseOutQuad (float start, float distance, float time, float duration) {
			time = time > duration ? 1 : time / duration;
			return -distance * time * (time - 2) + start;
		}
		
		public static float EaseInOutQuad (float start, float distance, float time, float duration) {
			// In-out variants scale time to 0..2 over half durations; the first half eases in to
			// distance / 2, the second eases out from there.
			time = time > duration ? 2 : time / (duration / 2);
			if (time < 1) {
				return distance / 2 * time * time + start;
			}
			time--;
			return -distance / 2 * (time * (time - 2) - 1) + start;
		}
		
		public static float EaseInCubic (float start, float distance, float time, float duration) {
			time = time > duration ? 1 : time / duration;
			return distance * time * time * time + start;
		}
		
		public static float EaseOutCubic (float start, float distance, float time, float duration) {
			time = time > duration ? 1 : time / duration;
			// Shifting time to -1..0 mirrors the cubic; at half time it gives -0.125 + 1, i.e.
			// 87.5 % of the distance.
			time--;
			return distance * (time * time * time + 1) + start;
		}
		
		public static float EaseInOutCubic (float start, float distance, float time, float duration) {
			time = time > duration ? 2 : time / (duration / 2);
			if (time < 1) {
				return distance / 2 * time * time * time + start;
			}
			time -= 2;
			return distance / 2 * (time * time * time + 2) + start;
		}
		
		public static float EaseInQuart (float start, float distance, float time, float duration) {
			time = time > duration ? 1 : time / duration;
			return distance * time * time * time * time + start;
		}
		
		public static float EaseOutQuart (float start, float distance, float time, float duration) {
			time = time > duration ? 1 : time / duration;
			time -=1;
			return -distance * (time * time * time * time - 1) + start;
		}
		
		public static float EaseInOutQuart (float start, float distance, float time, float duration) {
			time = time > duration ? 2 : time / (duration / 2);
			if (time < 1) {
				return distance / 2 * time * time * time * time + start;
			}
			time -= 2;
			return -distance / 2 * (time * time * time * time - 2) + start;
		}
		
		public static float EaseInQuint (float start, float distance, float time, float duration) {
			time = time > duration ? 1 : time / duration;
			return distance * time * time * time * time * time + start;
		}
		
		public static float EaseOutQuint (float start, float distance, float time, float duration) {
			time = time > duration ? 1 : time / duration;
			time--;
			return distance * (time * time * time * time * time + 1) + start;
		}
		
		public static float EaseInSine (float start, float distance, float time, float duration) {
			// The sine and exponential curves do not clamp time themselves; Tweenable's clamp
			// keeps them in range.
			return -distance * Mathf.Cos(time / duration * (Mathf.PI / 2)) + distance + start;
		}
		
		public static float EaseOutSine (float start, float distance, float time, float duration) {
			return distance * Mathf.Sin(time / duration * (Mathf.PI / 2)) + start;
		}
		
		public static float EaseInOutSine (float start, float distance, float time, float duration) {
			return -distance / 2 * (Mathf.Cos(Mathf.PI * time / duration) - 1) + start;
		}
		
		public static float EaseInExpo (float start, float distance, float time, float duration) {
			// At time 0 this returns start plus 2^-10 of the distance, not exactly start.
			return distance * Mathf.Pow(2, 10 * (time / duration - 1)) + start;
		}
		
		public static float EaseOutExpo (float start, float distance, float time, float duration) {
			// The explicit end check returns the exact target, which the exponential alone never
			// reaches.
			return time == duration ? start + distance : distance * (-Mathf.Pow(2, -10 * time / duration) + 1) + start;
		}
		
		public static float EaseInOutExpo (float start, float distance, float time, float duration) {
			time = time > duration ? 2 : time / (duration / 2);
			if (time < 1) {
				return distance / 2 * Mathf.Pow(2, 10 * (time - 1)) + start;
			}
			time--;
			return distance / 2 * (-Mathf.Pow(2, -10 * time) + 2) + start;
		}
		
		public static float EaseInCirc (float start, float distance, float time, float duration) {
			time = time > duration ? 1 : time / duration;
			return -distance * (Mathf.Sqrt(1 - time * time) - 1) + start;
		}
		
		public static float EaseOutCirc (float start, float distance, float time, float duration) {
			time = time > duration ? 1 : time / duration;
			time--;
			return distance * Mathf.Sqrt(1 - time * time) + start;
		}
		
		public static float EaseInOutCirc (float start, float distance, float time, float duration)
		{
			time = time > duration ? 2 : time / (duration / 2);
			if(time < 1) {
				return -distance / 2 * (Mathf.Sqrt(1 - time * time) - 1) + start;
			}
			time -=2;
			return distance / 2 * (Mathf.Sqrt(1 - time * time) + 1) + start;
		}

		public static float EaseInBounce(float start, float distance, float time, float duration)
		{
			// Runs the out-bounce backwards in time and subtracts it from the distance, mirroring
			// the curve.
			return distance - EaseOutBounce(0, distance, duration - time, duration) + start;
		}
		
		public static float EaseOutBounce (float start, float distance, float time, float duration)
		{
			// Four parabolic arcs split normalized time at 1/2.75, 2/2.75 and 2.5/2.75. At time 1
			// the last arc gives 7.5625 × (1 - 2.625/2.75)² + 0.984375 = 1, so it ends on start +
			// distance.
			if((time = time /duration) < (1 / 2.75f)) {
				return distance * (7.5625f * time * time) + start;
			} else if(time < (2 / 2.75f)) {
				float postFix = time -= (1.5f / 2.75f);
				return distance * (7.5625f * (postFix) * time + 0.75f) + start;
			} else if(time < (2.5 / 2.75)) {
				float postFix = time -= (2.25f / 2.75f);
				return distance * (7.5625f * (postFix) * time + 0.9375f) + start;
			} else {
				float postFix = time -= (2.625f / 2.75f);
				return distance * (7.5625f * (postFix) * time + 0.984375f) + start;
			}
		}

		public static float EaseOutElastic (float start, float distance, float time, float duration)
		{
			if (distance == 0) {
				return start;
			}
			
			float s = 0.0f;
			// The oscillation period is 0.6 of the duration.
			float p = (0.6f * duration);
			float a = 0.0f;
			
			if (time == 0) {
				return start;
			}
			
			if ((time = time / duration) == 1) {
				return start + distance;
			}
			
			// Since a starts at 0 and a zero distance has already returned, this branch runs:
			// amplitude becomes the distance and the phase shift a quarter period.
			if (a < Mathf.Abs(distance)) {
				a = distance;
				s = p / 4;
			} else {
				s = p / (2 * Mathf.PI) * Mathf.Asin(distance / a);
			}
			
			// Multiplying normalized time by duration gives back elapsed time for the sine phase,
			// while 2^(-10·t) damps the swing toward the end value.
			return a * Mathf.Pow(2, -10 * time) * Mathf.Sin((time * duration - s) * (2 * Mathf.PI) / p) + distance + start;
		}
		#endregion
	}
}

/*
 * Coroutines that move or rotate a transform over time and then run an optional callback; the
 * caller must pass each returned IEnumerator to StartCoroutine. Move, SmoothMove and Rotate
 * advance by scaled Time.deltaTime, MoveWithRealTime by unscaled real time.
 */
using System.Collections;
using UnityEngine;

namespace Lib.Utils {

	public static class TransformUtils {

		public delegate void CallBackFunction();
		public delegate void CallBackFunctionTransform(Transform obj);

		public static IEnumerator Move(Vector3 pointA, Vector3 pointB, float time, Transform obj, CallBackFunction callBackFunction) {

			var t = 0f;

			// Lerp clamps t to 1, so overshoot on the last frame still lands exactly on pointB.
			while (t < 1.0f) {
				t += Time.deltaTime / time;
				obj.transform.localPosition = Vector3.Lerp(pointA, pointB, t);
				yield return 0;
			}

			if(callBackFunction != null) {
				callBackFunction();
			}
		}

		public static IEnumerator MoveWithRealTime(Vector3 pointA, Vector3 pointB, float time, Transform obj, CallBackFunctionTransform callBackFunction) {

			float _t0 = Time.realtimeSinceStartup;
			float _s = 0;

			while (_s < time) {

				_s = Time.realtimeSinceStartup - _t0;

				// The clamp in Lerp also applies here; the callback receives the moved transform.
				obj.transform.localPosition = Vector3.Lerp(pointA, pointB, _s / time);
				yield return 0;
			}

			if(callBackFunction != null) {
				callBackFunction(obj);
			}
		}

		public static IEnumerator SmoothMove(Vector3 pointA, Vector3 pointB, float time, Transform obj, CallBackFunction callBackFunction) {
			
			var t = 0f;
			var posY = pointA.y;

			while (t < 1.0f) {
				
				t += Time.deltaTime / time;
				
				// Exponential ease-out on y only, with x and z held at pointA; at t = 1 the factor
				// is 1 − 1/1024, so y stops about 0.1% short of pointB.y.
				posY = (pointB.y - pointA.y) * (-Mathf.Pow(2f, -10f * t / 1.0f) + 1f) + pointA.y;

				obj.transform.localPosition = new Vector3(pointA.x, posY, pointA.z);
				
				yield return 0;
			}
			
			if(callBackFunction != null) {
				callBackFunction();
			}
		}

		public static IEnumerator Rotate(float rotSpeed, Vector3 degrees, Transform obj, CallBackFunction callBackFunction) {

			Quaternion startRotation = obj.rotation;
			var endRotation = obj.rotation * Quaternion.Euler(degrees);
			// rotSpeed acts as a duration in seconds; the end rotation is relative to the start
			// and applied in local axes.
			var rate = 1.0f / rotSpeed;
			var t = 0f;

			while (t < 1.0f) {

				t += Time.deltaTime * rate;

				obj.rotation = Quaternion.Slerp(startRotation, endRotation, t);
				yield return 0;
			}

			if (callBackFunction != null) {
				callBackFunction();
			}
		}
	}
}

/*
 * Keyed tweens: Animate drives a Vector3 or float from one value to another over a duration; Stop
 * cancels it by key.
 */
using UnityEngine;

namespace Lib.InGame.FX.Tween
{
	public interface ITweenable
	{
		void Animate(string key, ApplyVector3Handler Apply, Vector3 from, Vector3 to, float duration, InterpolateHandler Interpolation);
		void Animate(string key, ApplyFloatHandler Apply, float from, float to, float duration, InterpolateHandler Interpolation);
		void Stop(string key);
	}
}

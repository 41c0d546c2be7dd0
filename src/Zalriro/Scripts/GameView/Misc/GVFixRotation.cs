/*
 * Resets world rotation to identity every fixed-update step, cancelling any rotation since the
 * last step.
 */
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameView.Misc
{
	public class GVFixRotation : GameBehaviour
	{
		internal override void VFixedUpdate()
		{
			base.VFixedUpdate();

			transform.rotation = Quaternion.identity;
		}
	}
}

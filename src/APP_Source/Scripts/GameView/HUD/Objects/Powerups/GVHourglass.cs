/*
 * Plays the hourglass's show and hide animations by firing "Show" and "Hide" triggers on its own
 * Animator.
 */
using UnityEngine;
using Zalriro.GameLogic;

namespace Zalriro.GameView.HUD.Powerups {	
	public class GVHourglass : Lib.GameEngine.States.GameBehaviour {

		Animator animator;

		internal override void VAwake ()
		{
			animator = GetComponent<Animator>();
		}

		public void Open () {
			animator.SetTrigger("Show");
		}
		
		public void Close () {
			animator.SetTrigger("Hide");
		}
	}
}

/*
 * Forwards HUD effect requests to three Animators. Warning and explosion fire one-shot triggers on
 * this object's animator. The shadow mask and transition animators take boolean flags that stay
 * set until the matching Hide call, and the shadow is switched on as soon as the behaviour starts.
 */
using UnityEngine;
using Zalriro.GameLogic;
using Lib.Utils;
using Lib.Utils.Timer;

namespace Zalriro.GameView.HUD.FX {	
	public class GVFX : Lib.GameEngine.States.GameBehaviour {
		Animator _animator;
		public Animator _shadowMask;
        public Animator _transition;

		protected override void VGetReferences ()
		{
			base.VGetReferences ();
			_animator = GameObjectUtils.GetComponent<Animator>(gameObject);
		}

        internal override void VStart() {
            ShowShadow();
        }
		
		public void ShowWarning () {
			_animator.SetTrigger("Warning");
		}
		
		public void ShowExplosion () {
			_animator.SetTrigger("Explosion");
		}
		
		public void ShowShadow () {
			_shadowMask.SetBool("Visible", true);
		}
		
		public void HideShadow () {
			_shadowMask.SetBool("Visible", false);
		}

        public void ShowTransition()
        {
            _transition.SetBool("Transition", true);
        }

        public void HideTransition()
        {
            _transition.SetBool("Transition", false);
        }
	}
}

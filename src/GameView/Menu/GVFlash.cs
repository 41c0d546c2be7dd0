/*
 * Plays a one-shot flash by firing the "Flash" trigger on the Animator found on this object.
 */
using UnityEngine;
using Lib.Utils;
using Lib.GameEngine.States;

namespace Zalriro.GameView.Menu
{
    public class GVFlash : GameBehaviour
    {
        private Animator _animator;
		
		protected override void VGetReferences()
		{
			base.VGetReferences();
			
			_animator = GameObjectUtils.GetComponent<Animator>(gameObject);
		}

        public void Flash()
        {
            _animator.SetTrigger("Flash");
        }

    }
}

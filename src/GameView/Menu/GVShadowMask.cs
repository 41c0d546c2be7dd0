/*
 * Dims the screen behind menus by driving an Animator bool named Visible; the Animator is looked
 * up in VGetReferences, so Visible must not be set before that runs.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Lib.Utils;

namespace Zalriro.GameView.Menu
{
    public class GVShadowMask : GameBehaviour
    {
        // Attributes
        public GameObject _loadingText;
        private Animator _animator;
        
        public bool Visible {
            set{ 
                _animator.SetBool("Visible", value);
            }
        }
        
        // Methods
        protected override void VGetReferences() 
        {
            base.VGetReferences ();
            
            _animator = GameObjectUtils.GetComponent<Animator>(gameObject);
        }
    }
}

/*
 * Shows a HUD panel by moving its parent onto the camera and setting the Animator's "Visible"
 * flag, and hides it by clearing that flag. The parent's starting position is captured on awake
 * and restored whenever the animator's StateMachineEvents raises StateEntered.
 */
using UnityEngine;
using Lib.Utils.Timer;
using Lib.Utils;
using Zalriro.GameView.Menu;

namespace Zalriro.GameView.HUD
{
    public class GVPanel : Lib.GameEngine.States.GameBehaviour, IGVPanel
    {
		protected Animator _animator;
		Delay _delay;

		Vector3 _position;

		protected override void VGetReferences() 	
		{
		    _animator = GameObjectUtils.GetComponent<Animator>(gameObject);
			StateMachineEvents events = _animator.GetBehaviour<StateMachineEvents>();

			// Without a StateMachineEvents behaviour on the controller, the parent is never moved
			// back after Show.
			if (events == null) {
				return;
			}

			events.StateEntered += delegate(object sender, StateChangedEventArgs e) {
				transform.parent.position = _position;
			};
		}

		internal override void VAwake() {
			base.VAwake ();
			_position = transform.parent.position;
		}
		
		public virtual void Show()
		{
            float x = Camera.main.transform.position.x;
            float y = Camera.main.transform.position.y;
			// Keeps this transform's own z rather than the parent's.
			transform.parent.position = new Vector3(x, y, transform.position.z);

		    _animator.SetBool("Visible", true);

			if (_delay != null)
			{
				TimerUtil.instance.RemoveDelay(_delay);
				_delay = null;
			}

		}

		public virtual void Hide() 
		{
			_animator.SetBool("Visible", false);
		}
    }
}

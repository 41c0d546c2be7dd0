/*
 * Each time the Animator's StateMachineEvents behaviour reports a state entry, sets "Delay" to a
 * random 0, 1 or 2, since the integer Range excludes 3.
 */
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameView.Misc
{
	public class GVBubbleDelay : GameBehaviour
	{
		Animator m_animator;

		protected override void VGetReferences()
		{
			base.VGetReferences();
			m_animator = GetComponent<Animator>();
			StateMachineEvents stateMachine = m_animator.GetBehaviour<StateMachineEvents>();
			stateMachine.StateEntered += delegate(object sender, StateChangedEventArgs e) {
				m_animator.SetInteger("Delay", Random.Range(0, 3));
			};
		}
	}
}

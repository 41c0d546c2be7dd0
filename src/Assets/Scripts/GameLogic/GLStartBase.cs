/*
 * Plays the start base's claw animation: when the level enters the Started state, the Animator on
 * the child named Claws receives the Start trigger.
 */
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameLogic{

	public class GLStartBase : PausableBehaviour
	{
		private Animator m_animator;

		internal override void VAwake ()
		{
			GLLevelStates.instance.OnLevelStateChanged += delegate(LevelState state) {
				switch (state) {
				case LevelState.Started:
					m_animator.SetTrigger("Start");
					break;
				}
			};

			base.VAwake ();
		}
		
		protected override void VGetReferences ()
		{
			m_animator = transform.Find("Claws").GetComponent<Animator>();
		}
	}
}

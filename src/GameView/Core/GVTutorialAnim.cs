/*
 * Fires the "Launch" trigger on the sibling Animator; VLaunch needs VGetReferences to have run
 * first, or m_animator is null.
 */
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameView.Misc
{
	public class GVTutorialAnim : PausableBehaviour
	{
		Animator m_animator;
		
		protected override void VGetReferences()
		{
			m_animator = GetComponent<Animator>();
		}

		public virtual void VLaunch()
		{
			m_animator.SetTrigger("Launch");
		}

	}
}

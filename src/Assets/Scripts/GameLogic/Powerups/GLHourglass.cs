/*
 * Freezes the level's mechanisms for the powerup's duration. VPlay lists every InteractiveObject
 * in the scene, VApply pauses the listed ones that are not yet paused through the level states,
 * and VEnd resumes those still paused.
 */
using System.Collections.Generic;
using Lib.InGame.Collectables;
using Mechanism = Zalriro.GameLogic.Interactive.InteractiveObject;

namespace Zalriro.GameLogic
{
	// Freeze: the level's mechanisms (doors, steam, teleporters) stand still while the hourglass runs.
	public class GLHourglass : Powerup
	{
		private List<Mechanism> _frozen = new List<Mechanism>();

		public override void VPlay(float duration)
		{
			index = GLConstants.BONUS_SABLIER;
			// Cleared first so that replaying the hourglass does not list a mechanism twice.
			_frozen.Clear();
			_frozen.AddRange(FindObjectsOfType<Mechanism>());
			base.VPlay(duration);
		}

		protected override void VApply()
		{
			foreach (Mechanism frozen in _frozen)
				if (frozen != null && !frozen.m_paused)
					GLLevelStates.instance.VPauseBehaviour(frozen);
		}

		protected override void VEnd()
		{
			foreach (Mechanism frozen in _frozen)
				if (frozen != null && frozen.m_paused)
					GLLevelStates.instance.VResumeBehaviour(frozen);
			_frozen.Clear();
			base.VEnd();
		}
	}
}

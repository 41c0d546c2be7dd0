/*
 * Holds the hero paused while the path is drawn. VPlay and VReset hold it, FollowPath and VStop
 * release it, and VUpdate pauses it again if anything resumes it during the hold.
 */
using Lib.InGame.Collectables;

namespace Zalriro.GameLogic
{
	// The hero waits while the path is drawn, then follows it (GLHero.StartPheromon calls FollowPath).
	public class GLPheromon : Powerup
	{
		private bool _holding;

		internal override void VUpdate()
		{
			if (_holding && !GLHero.instance.m_paused)
				GLLevelStates.instance.VPauseBehaviour(GLHero.instance);
		}

		public override void VPlay()
		{
			index = GLConstants.BONUS_PEREMOMON;
			base.VPlay();
			Hold();
		}

		public override void VReset()
		{
			Hold();
		}

		public override void VStop()
		{
			Release();
			base.VStop();
		}

		public void FollowPath()
		{
			Release();
		}

		private void Hold()
		{
			// A hero already paused by something else is not held, so a later Release leaves it
			// paused.
			if (_holding || GLHero.instance.m_paused)
				return;
			_holding = true;
			GLLevelStates.instance.VPauseBehaviour(GLHero.instance);
		}

		private void Release()
		{
			if (!_holding)
				return;
			_holding = false;
			GLLevelStates.instance.VResumeBehaviour(GLHero.instance);
		}
	}
}

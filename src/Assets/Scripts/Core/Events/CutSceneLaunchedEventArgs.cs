/*
 * Carries the world number of the launched cut scene, fixed at construction.
 */
using System;

namespace Zalriro.GameView.Menu
{
	public class CutSceneLaunchedEventArgs : EventArgs
	{
		public int WorldNumber { get; private set; }

		public CutSceneLaunchedEventArgs(int worldNumber)
		{
			this.WorldNumber = worldNumber;
		}
	}
}

/*
 * Carries one GPSActionEnum value (login, achievements, leaderboard or logout), fixed at
 * construction.
 */
using System;
using Zalriro.GameLogic;

namespace Zalriro.GameView.Menu
{
	public class GPSActionEventArgs : EventArgs
	{
		public GPSActionEnum Action { get; private set; }

		public GPSActionEventArgs(GPSActionEnum action)
		{
			this.Action = action;
		}
	}
}

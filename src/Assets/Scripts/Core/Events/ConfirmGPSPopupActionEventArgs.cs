/*
 * Carries the chosen SyncAction, set once at construction and read-only afterwards.
 */
using System;

namespace Zalriro.GameView.Menu
{
	public class ConfirmGPSPopupActionEventArgs : EventArgs
	{
		public SyncAction SyncAction { get; private set; }

		public ConfirmGPSPopupActionEventArgs(SyncAction syncAction)
		{
			this.SyncAction = syncAction;
		}
	}
}

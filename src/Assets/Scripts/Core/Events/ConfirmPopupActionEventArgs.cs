/*
 * Carries one ConfirmPopupAction value, fixed at construction because its setter is private to the
 * class.
 */
using System;

namespace Zalriro.GameView.Menu
{
	public class ConfirmPopupActionEventArgs : EventArgs
	{
		public ConfirmPopupAction ConfirmAction { get; private set; }

		public ConfirmPopupActionEventArgs(ConfirmPopupAction confirmAction)
		{
			this.ConfirmAction = confirmAction;
		}
	}
}

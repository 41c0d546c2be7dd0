/*
 * A yes/no popup whose text comes from a localization key. Both buttons close it through the
 * navigation manager and then report the choice through ConfirmAction.
 */
using System;
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVPopupConfirm: GVPopup
	{
		public tk2dTextMeshLocalized _localized;
		
	
		public event EventHandler<ConfirmPopupActionEventArgs> ConfirmAction;
	
		
		public string LocalizedKey
		{
			set{ _localized.LocalizedKey = value; }
		}
		
	
		private void ACT_Close()
		{
			// Closing before raising the event clears the manager's current popup first, so a
			// popup opened by a handler stays recorded as current.
			GVNavigationManager.ClosePopup(Popup);
			var args = new ConfirmPopupActionEventArgs(ConfirmPopupAction.Close);
			OnConfirmAction(args);
		}
		
		
		private void ACT_Confirm()
		{
			GVNavigationManager.ClosePopup(Popup);
			var args = new ConfirmPopupActionEventArgs(ConfirmPopupAction.Confirm);
			
			OnConfirmAction(args);
		}

		
		private void OnConfirmAction(ConfirmPopupActionEventArgs args)
		{
			EventHandler<ConfirmPopupActionEventArgs> handler = ConfirmAction;
			if(handler != null)
				handler(this, args);
		}
	}
}

/*
 * The rate button opens an external web address with Application.OpenURL before closing; the close
 * button only closes.
 */
using System;
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVPopupRate: GVPopup
	{
		public event EventHandler<ConfirmPopupActionEventArgs> ConfirmAction;
		
	
	
	
		private void ClosePopup()
		{
			GVNavigationManager.ClosePopup(Popup);
		}

		
		private void ACT_Close()
		{
			ClosePopup ();
		}
		
		
		private void ACT_Rate()
		{
			Application.OpenURL ("http://route.example/?location=antyzandstore");
			ClosePopup ();
		}
	}
}

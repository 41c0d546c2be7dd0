/*
 * Offers two ways out: go to the shop view, or request an ad through the ShowAd event. The ad
 * button is visible only while RewardedAvailable was last set true.
 */
using System;
using Zalriro.GameLogic;
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVPopupNoCrystal: GVPopup
	{
		public GameObject			_videoButton;
	
	
		public event EventHandler ShowAd;
		
		
		public bool RewardedAvailable
		{
			set
			{
				_videoButton.SetActive (value);
			}
		}
	
	
		private void ACT_Close()
		{
			GVNavigationManager.ClosePopup(Popup);
		}
		
		
		private void ACT_GoToShop()
		{
			GVNavigationManager.GoTo(View.Shop);
			GVNavigationManager.ClosePopup(Popup);
		}


		private void ACT_ShowAd()
		{
			OnShowAd();
		}


		private void OnShowAd()
		{
			var handler	= ShowAd;
			if(handler != null)
				handler(this, EventArgs.Empty);
		}
	}
}

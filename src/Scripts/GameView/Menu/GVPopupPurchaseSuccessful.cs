/*
 * Close plays the hide animation first. Only when that animation ends does the navigation manager
 * close the popup, clearing the shadow and the current popup.
 */
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVPopupPurchaseSuccessful: GVPopup
	{
		internal override void VAwake()
		{
			base.VAwake();
			AddShadow = true;
		}
		
		
		protected override void VOnHideAnimationEnded()
		{
			base.VOnHideAnimationEnded();
			
			GVNavigationManager.ClosePopup(Popup);
		}
		
		
		private void ACT_Close()
		{
			Hide();
		}
	}
}

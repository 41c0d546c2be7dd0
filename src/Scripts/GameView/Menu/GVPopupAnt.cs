/*
 * When the ant is confirmed, this popup closes itself, gives the ant's item id to the inventory
 * view and navigates there. The ant is stopped only once the hide animation has finished.
 */
using System;
using Zalriro.GameLogic;
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVPopupAnt: GVPopup
	{
		public GVTutoAnt _ant;

	
		
		internal override void VAwake()
		{
			base.VAwake();
			
			_ant.Confirmed += (object sender, EventArgs e) =>
			{
				ACT_Inventory();
			};
		}
		
		
		protected override void VOnHideAnimationEnded()
		{
			base.VOnHideAnimationEnded();
			_ant.Stop();
		}
		
		
		private void ACT_Inventory()
		{
			GVNavigationManager.ClosePopup(Popup);
		
			FindObjectOfType<GVViewInventory>().ItemToFind = _ant.ItemId;
			GVNavigationManager.GoTo(View.Inventory);
		}
	}
}

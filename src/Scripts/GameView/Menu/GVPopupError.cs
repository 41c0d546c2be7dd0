/*
 * Shows an error text chosen by localization key and closes on request.
 */
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVPopupError: GVPopup
	{
		public tk2dTextMeshLocalized _error;
		
	
		public string ErrorKey
		{
			set{_error.LocalizedKey = value;}
		}
		
		
		private void ACT_Close()
		{
			GVNavigationManager.ClosePopup(Popup);
		}
	}
}

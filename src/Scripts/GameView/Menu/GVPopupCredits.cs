/*
 * A popup whose only action closes it through the navigation manager.
 */
namespace Zalriro.GameView.Menu
{
	public class GVPopupCredits: GVPopup
	{
		private void ACT_Close()
		{
			GVNavigationManager.ClosePopup (Popup);
		}
	}
}

/*
 * Menu identifiers: views and popups as enums, inventory actions aliased to GVViewInventory
 * constants, body-part indices and the empty bonus trigger.
 */
namespace Zalriro.GameView.Menu
{
	/// <summary>
	/// Order matters: the menu animator treats View values up to Main (Splash 0, Main 1) as the
	/// main idle pose.
	/// </summary>
	public enum View { Splash, Main, LevelSelection, Inventory, Shop }

	/// <summary>
	/// Each member's name is also its child path under Popups in MenuStart.AddPopup, so renaming a
	/// member moves its object.
	/// </summary>
	public enum Popup { Confirm, ConfirmGPS, Synchronize, Credits, Error, Languages, LaunchLevel, Loading, Message, NoCrystal, PurchaseSuccessful, Rate, Settings, AntTutorial }

	public enum GVCustomAction { SLIDER_SCROLL = GVViewInventory.SLIDER_MOVED, BUTTON_SELECT = GVViewInventory.PICTURE }

	public static class BodyParts
	{
		public const int Head = 0;
		public const int Mesosoma = 1;
		public const int Gaster = 2;
	}

	public static class BonusTrigger
	{
		public const int None = 0;
	}
}

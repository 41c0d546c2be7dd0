namespace Lib.Utils {
	public static class LibUtilConstants {
		// Set once the player has picked the controls on level 101.
		public const string DEFAULT_PLAYER_CONTROLS_PREFS = Zalriro.GameView.GVTutorialControl.DONE_101;
	}
}

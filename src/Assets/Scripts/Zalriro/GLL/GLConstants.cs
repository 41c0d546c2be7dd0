namespace Zalriro.GameLogic
{
	public static class GLConstants
	{
		// Powerup indexes, as GLHero.ConsumePowerup numbers them (the shield makes digging endless).
		public const int BONUS_SABLIER = 0;
		public const int BONUS_DIGGINGINFINITE = 1;
		public const int BONUS_TOOLBOX = 2;
		public const int BONUS_PEREMOMON = 3;
		public const int BONUS_REFILLBAR = 4;
		public const int BONUS_FREECAM = 5;

		// PlayerPrefs key of the camera preview tutorial (level 111), and its value until that tutorial is done.
		public const string TUTOPREVIEW_ACTIVATED = "tuto.preview.activated";
		public const string TUTOPREVIEW_DEACTIVATED = "deactivated";

		// Messages of the help boxes that bring in the motor button and the digging bar.
		public const string HELP_MOTOR = "help.motor";
		public const string HELP_NEWBAR = "help.newbar";
	}
}

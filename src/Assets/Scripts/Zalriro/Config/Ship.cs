namespace Zalriro.Config
{
	// The hero's timed powerups, in seconds.
	public static class Ship
	{
		public const float HOURGLASS_DURATION = 10f;
		public const float SHIELD_DURATION_BASE = 5f;
	}
}

namespace Zalriro
{
	// GVHero hands (int)state to its Animator's "State" parameter.
	public enum HeroState
	{
		VOID = 0,
		RUNNING = 1,
		STOPPED = 2,
		PHEROMON = 3,
		FALLING = 4,
		VICTORIOUS = 5,
		DEAD = 6
	}
}

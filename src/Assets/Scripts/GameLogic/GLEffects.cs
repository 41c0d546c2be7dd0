using Lib.InGame.FX;

namespace Zalriro.GameLogic
{
	// The scene's effects manager: plays the pooled effects of "Pools/Effects" (type 3: the pheromone waypoint).
	public class GLEffects : EffectsManager
	{
		public static GLEffects instance { get; private set; }

		internal void Awake()
		{
			instance = this;
		}
	}
}

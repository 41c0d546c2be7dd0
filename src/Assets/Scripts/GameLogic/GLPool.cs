using Lib.GameEngine.Pool;

namespace Zalriro.GameLogic
{
	// The scene's pool manager ("Particles", "Effects").
	public class GLPool : PoolManager
	{
		public static GLPool instance { get; private set; }

		internal void Awake()
		{
			instance = this;
		}
	}
}

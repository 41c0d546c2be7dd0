/*
 * Numbers the game's two worlds from 1, not 0.
 */
namespace Zalriro.GameView.States
{
	public static class GVState
	{
		public enum Worlds { LEVEL_WORLD_1 = 1, LEVEL_WORLD_2 = 2 }
	}
}

/*
 * Playing this powerup pauses the Ingame and Camera pause layers together in one call, using their
 * looked-up indices.
 */
using Lib.InGame.Collectables;
using Lib.GameEngine.States;

namespace Zalriro.GameLogic{
	public class GLToolbox : Powerup
	{
		public override void VPlay ()
		{
            GLLevelStates.instance.PauseMultipleLayers(new int[] {
                PauseLayers.GetLayerIndex("Ingame"),
                PauseLayers.GetLayerIndex("Camera")
            });
		}
	}
}

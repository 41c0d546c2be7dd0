/*
 * Lets one tutorial animation answer to a single power-up: Launch takes a bonus index and calls
 * VLaunch only when that index's constant pairs with this component's bonusType, so several
 * components can get the same call and only the matching one plays.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Zalriro.GameLogic;

namespace Zalriro.GameView.Misc
{
	public class GVTutorialPowerup : GVTutorialAnim
	{
		public enum PowerupType{

			HOURGLASS, 
			SHIELD, 
			TOOLBOX, 
			PHEROMON,
			FREECAM
		}

		public PowerupType bonusType;


		public void Launch(int index)
		{
			// Indices with no case here leave the tutorial idle.
			switch(index)
			{
			case GLConstants.BONUS_SABLIER:
				if(bonusType.Equals(PowerupType.HOURGLASS))
					VLaunch();
				break;

			case GLConstants.BONUS_DIGGINGINFINITE:
				if(bonusType.Equals(PowerupType.SHIELD))
					VLaunch();
				break;

			case GLConstants.BONUS_TOOLBOX:
				if(bonusType.Equals(PowerupType.TOOLBOX))
					VLaunch();
				break;

			case GLConstants.BONUS_PEREMOMON:
				if(bonusType.Equals(PowerupType.PHEROMON))
					VLaunch();
				break;

			case GLConstants.BONUS_FREECAM:
				if(bonusType.Equals(PowerupType.FREECAM))
					VLaunch();
				break;
			}
		}
	}
}

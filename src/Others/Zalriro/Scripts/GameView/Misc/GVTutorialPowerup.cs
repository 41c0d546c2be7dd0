using UnityEngine;
using Lib.GameEngine.States;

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
			switch(index)
			{
			case 0:
				if(bonusType.Equals(PowerupType.HOURGLASS))
					VLaunch();
				break;

			case 1:
				if(bonusType.Equals(PowerupType.SHIELD))
					VLaunch();
				break;

			case 2:
				if(bonusType.Equals(PowerupType.TOOLBOX))
					VLaunch();
				break;

			case 3:
				if(bonusType.Equals(PowerupType.PHEROMON))
					VLaunch();
				break;

			case 5:
				if(bonusType.Equals(PowerupType.FREECAM))
					VLaunch();
				break;
			}
		}
	}
}

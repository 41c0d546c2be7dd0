/*
 * Level pickups that hide themselves when collected and turn back on when GLLevelStates reports
 * Reloaded. The three subclasses add only data.
 */
using Lib.InGame.Collectables;

namespace Zalriro.GameLogic
{
	public abstract class GLLevelCollectable : Collectable
	{
		internal override void VAwake()
		{
			base.VAwake();
			GLLevelStates.instance.OnLevelStateChanged += (LevelState state) => {
				if (state == LevelState.Reloaded)
					gameObject.SetActive(true);
			};
		}

		public override void VCollect()
		{
			base.VCollect();
			// base.VCollect runs first, while the object is still active.
			gameObject.SetActive(false);
		}
	}

	public class GLLarva : GLLevelCollectable
	{
	}

	public class GLHelpBox : GLLevelCollectable
	{
		public string message;
	}

	public class GLPowerupBox : GLLevelCollectable
	{
		public int bonusToConsume;
	}
}

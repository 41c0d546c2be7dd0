/*
 * Level lifecycle states, passed to OnLevelStateChangedHandler listeners; on Reloaded, the camera
 * and the collectables reset themselves.
 */
namespace Zalriro
{
	public enum LevelState
	{
		Initialized,
		Advertisement,
		Started,
		Paused,
		Resumed,
		Reloaded,
		Lost,
		Won,
		Next,
		Quit,
		EditMode
	}

	public delegate void OnLevelStateChangedHandler(LevelState state);
}

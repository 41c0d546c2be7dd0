using System;

namespace Shared
{
	// Values of GameManager.state: S_GAME_PAUSED, S_GAME_STARTED, S_GAME_ENDED, then a level still waiting for its start.
	public enum GameState
	{
		Paused = 0,
		Started = 1,
		Ended = 2,
		Loading_Level = 3
	}

	public interface IGLGlobalStates
	{
		event EventHandler MenuEntered;
		event EventHandler LevelEntered;
		bool Inlevel { get; }
		bool BackFromLevel { get; set; }
	}
}

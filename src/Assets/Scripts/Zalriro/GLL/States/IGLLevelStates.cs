/*
 * Contract of the level state machine: it raises OnLevelStateChanged with LevelState values and an
 * end-of-ad event, exposes the current state, digging gauge and game data, and takes level-flow
 * commands.
 */
using System;
using Lib.GameEngine.States;
using Zalriro.GameData.Models;

namespace Zalriro.GameLogic
{
	public interface IGLLevelStates : IGameManager
	{
		event OnLevelStateChangedHandler OnLevelStateChanged;
		event EventHandler AdvertisementEnded;

		LevelState CurrentState { get; }
		float DiggingJaugeLevel { get; }
		ModelGame GameData { get; }

		void GameDataChanged(ModelGame gameData, Level currentLevelLastData);
		void StartLevel();
		void PauseLevel();
		void ResumeLevel();
		void ReloadLevel();
		void NextLevel();
		void QuitLevel(bool goToMenu = true);
		void LaunchAd();
	}
}

/*
 * Drives a single level scene: it holds the level's game data and current LevelState, and moves
 * the level through Initialized, Advertisement, Started, Paused, Resumed, Won, Lost, Reloaded,
 * Quit and Next. Each change is stored in CurrentState and raised as OnLevelStateChanged;
 * GLEventsHandler saves and refetches data on some of them. Hero death or victory ends the level,
 * the Ingame pause layer freezes and unfreezes play, and the per-level counters and played time
 * are updated in the data model.
 */
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Zalriro.Config;
using Lib.GameEngine.States;
using Lib.Localization;
using Lib.Utils.Timer;
using Shared;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Zalriro.GameLogic
{
	/// <summary>
	/// Scene-level game manager for one level, exposed to other code through the static instance.
	/// </summary>
	public class GLLevelStates: GameManager, IGLLevelStates
	{
		#region Fields
		//<-----------Inspector----------->
		public bool levelEdit = false;
        public float cameraMinSpeed;
        public float diggingJaugeLevel = 1.0f;

		//<-----------Privateinspector----------->
		private bool _levelSucceedBeforeLaunch;

		#endregion

		#region Propertie
		//<-----------Static----------->
		public static bool inEditor = false;
		/// <summary>
		/// Set in Awake, so it is usable from other objects only after this object has woken.
		/// </summary>
		public static IGLLevelStates instance
		{
			get;
			private set;
		}

		public bool LevelEdit
		{
			get
			{
				return levelEdit;
			}
		}

		public float CameraMinSpeed
		{
			get
			{
				return cameraMinSpeed;
			}
		}

		public float DiggingJaugeLevel
        {
            get
            {
                return diggingJaugeLevel;
            }
        }

        /// <summary>
        /// Assigned only through GameDataChanged; empty until GLEventsHandler.FetchData runs.
        /// </summary>
        public GameData.Models.ModelGame GameData
        {
            get;
            private set;
        }

        public LevelState CurrentState
        {
            get;
            private set;
        }
		#endregion

		#region Events
		//<-----------Public----------->
		public event OnLevelStateChangedHandler OnLevelStateChanged;
		public event EventHandler AdvertisementEnded;
		#endregion
		
		#region Internal
		/// <summary>
		/// Reads GLHero.instance, so the hero must already have set its instance when this Awake
		/// runs.
		/// </summary>
		internal override void Awake()
		{
            tk2dSystem.CurrentPlatform = "2x";

            Input.multiTouchEnabled = true;

			instance = this;

            // A dead hero loses the level and a victorious one wins it; other hero states are
            // ignored here.
            GLHero.instance.OnPlayerStateChanged +=
                delegate (HeroState state) 
                {
                    switch (state)
                    {
                        case HeroState.DEAD:
                            LoseLevel();
                            break;
                        case HeroState.VICTORIOUS:
                            WinLevel();
                            break;
                    }
                };

            Application.targetFrameRate = 60;

			// The base Awake runs last, after the static instance and the hero hook are in place.
			base.Awake();
		}

        /// <summary>
        /// Starts each level frozen in the Initialized state: play waits on the Ingame pause layer
        /// until StartLevel resumes it.
        /// </summary>
        internal override void Start()
        {
            // The language comes from a stored preference, falling back to the device's system
            // language name when none is stored.
            Localize.instance
                .ChangeLanguage(
                    PlayerPrefs.GetString(
                        "5be76b0f352d00ea6cc1e74156f52ec5", 
                        Application.systemLanguage.ToString()
                    )
                );
			
			base.Start ();
			
			// Freezes gameplay until StartLevel resumes this layer.
			PauseLayer (PauseLayers.GetLayerIndex("Ingame"));
			RaiseStateEvent(LevelState.Initialized);
			
			// May raise Advertisement right after Initialized, leaving CurrentState set to
			// Advertisement.
			AdvertiseBefore();
			
			// Sets the base manager's state to level loading, separate from CurrentState.
			state = (int)GameState.Loading_Level;
        }

        /// <summary>
        /// Counts played time for the current level only while the level is actually being played.
        /// </summary>
        internal override void Update()
        {
            base.Update();

            // Setup, ad, pause and finished states add no time.
            switch (CurrentState) 
            {
                case LevelState.Initialized:
                case LevelState.Advertisement:
                case LevelState.Paused:
                case LevelState.Won:
                case LevelState.Lost:
                    break;
                // Any other state, such as Started, Resumed or Reloaded, adds the frame's duration
                // to the level's played time.
                default:
                    GDDataManager.ModelGame.currentLevelData.playedTime += Time.deltaTime;
                    break;
            }
        }
		#endregion
		
		#region Public
		//<-----------Services----------->
		/// <summary>
		/// Set the current initialized gameData
		/// </summary>
		/// <param name="gameData">Game data.</param>
		public void GameDataChanged(GameData.Models.ModelGame gameData, Level currentLevelLastData)
		{
            // Called by GLEventsHandler.FetchData with freshly loaded data.
            this.GameData = gameData;
            // Records whether this level was already won before this play session; NextLevel uses
            // it to decide whether to return to the menu.
            _levelSucceedBeforeLaunch = this.GameData.currentLevelData.succeed;

            Localize.instance.SetVariable("level",
                this.GameData.currentLevelData.number.ToString());
        }
		
		public void StartLevel()
        {
            // Counts one play each time a level is started, including after a reload.
            GDDataManager.ModelGame.currentLevelData.nbOfPlay++;
			VResumeLayer(PauseLayers.GetLayerIndex("Ingame"));
			RaiseStateEvent(LevelState.Started);
        }

        public void PauseLevel()
        {
            PauseGame();
            RaiseStateEvent(LevelState.Paused);
        }

        public void ResumeLevel()
        {
            ResumeGame();
            RaiseStateEvent(LevelState.Resumed);
        }

        /// <summary>
        /// Goes through ResumeLevel first, so a Resumed state is raised before Reloaded.
        /// </summary>
        public void ReloadLevel()
        {
            ResumeLevel();

            // Time stays frozen while data is saved and refetched and until the coroutine restores
            // it.
            Time.timeScale = 0;

            RaiseStateEvent(LevelState.Reloaded);

            // Reloaded is raised synchronously, so GLEventsHandler has saved and refetched data
            // before this coroutine starts.
            StartCoroutine(StartAfterReload());
        }
		
		/// <summary>
		/// Waits one frame, then runs the same setup as Start, then unfreezes time.
		/// </summary>
		IEnumerator StartAfterReload()
		{
			// yield waits a frame even while Time.timeScale is 0.
			yield return 0;

			PauseLayer (PauseLayers.GetLayerIndex("Ingame"));
			RaiseStateEvent(LevelState.Initialized);
			
			// As in Start, may move the state on to Advertisement.
			AdvertiseBefore();

            // Lets time run again; gameplay still waits on the Ingame layer until StartLevel.
            Time.timeScale = 1;
		}

        /// <summary>
        /// Quit is raised in every case; only goToMenu decides whether the menu scene loads.
        /// OnApplicationQuit passes false.
        /// </summary>
        public void QuitLevel(bool goToMenu = true)
        {
            RaiseStateEvent(LevelState.Quit);
            
			if(goToMenu)
			{
				Application.LoadLevel("Main Menu");
			}
        }

        /// <summary>
        /// Leaves for the next level, or for the menu when a trigger level is won for the first
        /// time.
        /// </summary>
        public void NextLevel()
        {
            RaiseStateEvent(LevelState.Next);

			try
			{
				string lastLevelId = GDDataManager.ModelGame.currentLevelData.levelId;

				// Example: a level listed in ZalriroUtils.TriggerLevels that was not won before
				// this session goes to the menu; replaying one already won goes straight on.
				bool mustShowAppStore = ZalriroUtils.TriggerLevels.Contains(lastLevelId) 
					&& !_levelSucceedBeforeLaunch;

				// Otherwise loads the scene named by the next level's id.
				Application.LoadLevel(mustShowAppStore
					? "Main Menu"
					: GDDataManager.ModelGame.nextLevelData.levelId);
			}
			catch(Exception)
			{
				// Any exception while reading the level data, such as a missing next level, falls
				// back to the menu.
				Application.LoadLevel("Main Menu");
			}
        }

		/// <summary>
		/// AdvertisementEnded is raised in both branches, so listeners can continue whether or not
		/// an ad was shown.
		/// </summary>
		public void LaunchAd()
        {
			if (GLAdvertisements.instance.IsAdReady) 
			{
				// The show result is ignored: every result ends the advertisement the same way.
				GLAdvertisements.instance.ShowAd((ShowResult result) =>
				{
					OnAdvertisementEnded();
				});
			}
			else
            {
				// When no ad is ready, the ad timer is reset and the level goes on at once.
				GLAdvertisements.instance.ResetTimer();
				OnAdvertisementEnded ();
			}
        }
		#endregion
		
		#region Private
		//<-----------Logic----------->
		private void WinLevel()
        {
			// Freezes play before rewarding so nothing moves while the Won state is handled.
			PauseLayer (PauseLayers.GetLayerIndex("Ingame"));

			GLScores.instance.Win();
			GLRewards.instance.GiveRewards();

            // The success count is updated before Won is raised, so GLEventsHandler's save on Won
            // runs after it.
            GDDataManager.ModelGame.currentLevelData.nbOfSuccess++;

            RaiseStateEvent(LevelState.Won);
        }

        private void LoseLevel()
        {
            // Updated before Lost is raised, so the save triggered by Lost runs after it.
            GDDataManager.ModelGame.currentLevelData.nbOfLose++;
            RaiseStateEvent(LevelState.Lost);
        }
		
		/// <summary>
		/// Only raises the Advertisement state; the ad itself is shown later through LaunchAd.
		/// </summary>
		private void AdvertiseBefore()
		{
			if(GLAdvertisements.instance.ShouldAdBePlayed) 
			{
				RaiseStateEvent(LevelState.Advertisement);
			}
		}

		private void OnAdvertisementEnded()
		{
			if(AdvertisementEnded != null)
			{
				AdvertisementEnded(this, EventArgs.Empty);
			}
		}

		//<-----------Handlers----------->
		void OnApplicationQuit()
        {
			// Raises Quit without loading the menu scene.
			QuitLevel(false);
        }

        //<-----------Utils----------->
        private void RaiseStateEvent(LevelState state)
        {
            // The state is stored before listeners run, so CurrentState already matches the state
            // passed to them.
            CurrentState = state;
            if (OnLevelStateChanged != null)
            {
                OnLevelStateChanged(state);
            }
        }
		#endregion
    }
}

/*
 * Keeps scene-independent state as a singleton: the current level number, whether a level scene is
 * loaded, and the total played time. On start it reports menu or level entry through its events
 * and sets BackFromLevel when a level scene is loaded.
 */
using Zalriro.GameData;
using Zalriro.GameData.Interfaces;
using Lib.GameEngine.States;
using System;
using UnityEngine;
using Shared;

namespace Zalriro.GameLogic
{
	/// <summary>
	/// Only the first instance is kept; later ones remove themselves in Awake.
	/// </summary>
	public class GLGlobalStates : GameBehaviour, IGLGlobalStates
	{
		public static GLGlobalStates instance;

		/// <summary>
		/// Static so it can be read without the instance; -1 until GLEventsHandler.FetchData sets
		/// it.
		/// </summary>
		public static int CurrentLevelNumber { get; set; }
		
		public event EventHandler MenuEntered;
		public event EventHandler LevelEntered;

		/// <summary>
		/// Any loaded scene whose name is not "Main Menu" counts as a level.
		/// </summary>
		public bool Inlevel
		{
			get
			{
				return Application.loadedLevelName != "Main Menu";
			}
		}

        public bool BackFromLevel { get; set; }
		
		/// <summary>
		/// When an instance already exists, only this component is destroyed, not its GameObject.
		/// </summary>
		internal void Awake()
        {
            if (instance != null)
            {
                DestroyImmediate(this);
            }
            else
            {
                instance = this;
                // Marks that no level has been fetched yet.
                CurrentLevelNumber = -1;
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
		}

        internal void Start()
        {
            Application.targetFrameRate = 60;
		}

		/// <summary>
		/// Raises exactly one of LevelEntered or MenuEntered, chosen from the loaded scene name.
		/// </summary>
		internal override void VStart() 
		{
			base.VStart ();
			if(Inlevel)
            {
                OnLevelEntered();
            }
            else
            {
                OnMenuEntered();                
            }

			// Set true when a level scene starts and never cleared in this class.
			if(Application.loadedLevelName != "Main Menu")
			{
				BackFromLevel = true;
			}
		}

        /// <summary>
        /// Adds each frame's duration to the total played time, but only after game data is loaded.
        /// </summary>
        internal void Update()
        {
            if(GDDataManager.ModelGame != null)
            {
                GDDataManager.ModelGame.playedTime += Time.deltaTime;
            }
        }

        void OnMenuEntered()
        {
            EventHandler handler = MenuEntered;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        void OnLevelEntered()
        {
            EventHandler handler = LevelEntered;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #region Ads
        void InitAdColony()
        {
        }
		#endregion
	}
}

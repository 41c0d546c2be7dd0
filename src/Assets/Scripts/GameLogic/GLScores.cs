/*
 * Tracks larva pickups and elapsed time for the current level, then writes the result into the
 * level's data on Win. Awake sets GLScores.instance. VAwake hooks level state changes: Started
 * resets the timer and caches currentLevelData, and Reloaded clears the counters. VAwake also
 * hooks GLHero.instance.OnLarvaCollected and counts the GLLarva objects in the scene. VUpdate adds
 * frame time until Win computes score, minutes and seconds and updates the level's records.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Zalriro.GameData.Models;

namespace Zalriro.GameLogic{
	public class GLScores : GameBehaviour
	{

		public static GLScores instance;

		public event OnTotalLarvaChangedHandler OnTotalLarvaChanged;
		public int totalLarvas { get; private set; }
		public int collectedLarvas { get; private set; }
		public float timeToFinish { get; private set; }

		public int score { get; private set; }
		public int minutes { get; private set; }
		public int seconds { get; private set; }
		public bool isHighScore { get; private set; }

		private Level _level;


		internal void Awake()
		{
			instance = this;
		}

		internal override void VAwake ()
		{
			GLLevelStates.instance.OnLevelStateChanged += delegate(LevelState state) {
				switch(state){
				case LevelState.Started:
					OnStartLevel();
					break;
				case LevelState.Reloaded:
					Reset();
					break;
				}
			};
			GLHero.instance.OnLarvaCollected += OnLarvaCollected;
			// FindObjectsOfType returns only active objects, so larvas that are inactive at VAwake
			// are not counted.
			totalLarvas = FindObjectsOfType<GLLarva>().Length;
		}

		internal override void VStart ()
		{
			// Raised once, with the count taken in VAwake.
			if( OnTotalLarvaChanged != null ) OnTotalLarvaChanged( totalLarvas );
		}

		internal override void VUpdate ()
		{
			timeToFinish += Time.deltaTime;
		}

		private void Reset()
		{
			// score, minutes and seconds are not cleared here; the next Win overwrites them.
			collectedLarvas = 0;
			timeToFinish = 0;
			isHighScore = false;
		}

		private void OnStartLevel()
		{
			timeToFinish = 0;
			_level = GLLevelStates.instance.GameData.currentLevelData;
		}

		private void OnLarvaCollected( int amount, bool reached )
		{
			// Adds one per pickup and ignores amount.
			collectedLarvas++;
		}

		public void Win()
		{
			// The score uses the unrounded time, because rounding happens on the next line.
			score = GetScore( collectedLarvas, timeToFinish );
			timeToFinish = Mathf.RoundToInt( timeToFinish );
			minutes = Mathf.FloorToInt( timeToFinish / 60 );
			// For example, 125.4 s rounds to 125, which gives minutes 2 and seconds 5.
			seconds = (int)Mathf.Round( timeToFinish - (minutes * 60) );

			// _level is null until Started has fired, so Win depends on that order.
			_level.score = score;

			_level.larvasCollected = collectedLarvas;

			if( collectedLarvas > _level.highscoreLarvasCollected )
				_level.highscoreLarvasCollected = collectedLarvas;

			if( score > _level.highscore )
			{
				_level.highscore = score;
				isHighScore = true;
			}

			_level.succeed = true;
			
			_level.totalLarvas = totalLarvas;
		}

		#region Local Getters
		private int GetScore( int collectedLarvas, float timeToFinish )
		{
			// For example, 3 larvas in 100 s gives 500 + 300 + (1000 − 400) = 1400. From 250 s on,
			// the time part clamps to 0.
			return Mathf.RoundToInt( (500 + (collectedLarvas * 100)) + (Mathf.Clamp( (1000 - (timeToFinish * 4)), 0, float.MaxValue )) );
		}
		#endregion
		
	}
	
}

/*
 * Keeps the current level state in a static slot backed by the last instance whose Awake ran.
 * Setting CurrentState stores the value and raises LevelStateChanged with it.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Lib.Utils;
using Zalriro.GameLogic.Interfaces;

namespace Zalriro.GameView.States
{
	public class GVStateHandler : GameBehaviour
	{
		private static GVStateHandler _instance;

		LevelState _currentState;
		/// <summary>
		/// The static add and remove go through _instance, so subscribers must attach after Awake
		/// has run, or they hit a null reference.
		/// </summary>
		public static event OnLevelStateChangedHandler LevelStateChanged
		{
			add { _instance._LevelStateChanged += value; }
			remove { _instance._LevelStateChanged -= value; }
		}

		private event OnLevelStateChangedHandler _LevelStateChanged;

		public static LevelState CurrentState
		{
			get {
				return _instance._currentState;
			}
			set{
				_instance._currentState = value;
				_instance.OnLevelStateChanged(_instance._currentState);
			}
		}

		internal void Awake(){
			_instance = this;
		}

		void OnLevelStateChanged(LevelState state)
		{
			if (_LevelStateChanged != null)
			{
				_LevelStateChanged(state);
			}
		}

	}
}

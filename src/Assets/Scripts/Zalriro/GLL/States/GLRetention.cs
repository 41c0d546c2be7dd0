using System;
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameLogic.Menu
{
	// Crystals fall on the main menu floor over time, also while the game is closed: one every POP_INTERVAL
	// seconds, at most MAX_ON_FLOOR waiting to be collected (each gives 2 crystals, see GLMenuEventsHandler).
	// The menu shows the floor again at each visit; it is kept in PlayerPrefs.
	public class GLRetention : GameBehaviour
	{
		public const float POP_INTERVAL = 600f;
		public const int MAX_ON_FLOOR = 10;
		private const string KEY_FLOOR = "retention.floor";
		private const string KEY_TIME = "retention.time";

		public event EventHandler<CrystalsPoppedEventArgs> CrystalsPopped;

		private int _onFloor;
		private float _elapsed;

		// Each scene subscribes again: drop the listeners of the scene before.
		internal override void VAwake()
		{
			CrystalsPopped = null;
			base.VAwake();
		}

		internal override void VStart()
		{
			base.VStart();
			_onFloor = PlayerPrefs.GetInt(KEY_FLOOR, 0);
			long ticks;
			_elapsed = 0;
			if (long.TryParse(PlayerPrefs.GetString(KEY_TIME, string.Empty), out ticks))
				_elapsed = (float)Math.Max(0, (DateTime.UtcNow - new DateTime(ticks, DateTimeKind.Utc)).TotalSeconds);
			_onFloor = Mathf.Min(MAX_ON_FLOOR, _onFloor + Mathf.FloorToInt(_elapsed / POP_INTERVAL));
			_elapsed %= POP_INTERVAL;
			Save();
			if (_onFloor > 0)
				OnCrystalsPopped(_onFloor);
		}

		internal override void VUpdate()
		{
			_elapsed += Time.deltaTime;
			if (_elapsed < POP_INTERVAL)
				return;
			_elapsed -= POP_INTERVAL;
			if (_onFloor < MAX_ON_FLOOR) {
				_onFloor++;
				OnCrystalsPopped(1);
			}
			Save();
		}

		public void CollectACrystal()
		{
			_onFloor = Mathf.Max(0, _onFloor - 1);
			Save();
		}

		private void Save()
		{
			PlayerPrefs.SetInt(KEY_FLOOR, _onFloor);
			PlayerPrefs.SetString(KEY_TIME, DateTime.UtcNow.AddSeconds(-_elapsed).Ticks.ToString());
		}

		private void OnCrystalsPopped(int amount)
		{
			EventHandler<CrystalsPoppedEventArgs> handler = CrystalsPopped;
			if (handler != null)
				handler(this, new CrystalsPoppedEventArgs(amount));
		}
	}
}

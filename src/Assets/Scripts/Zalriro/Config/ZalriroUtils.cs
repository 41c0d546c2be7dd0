using UnityEngine;

namespace Zalriro.Config
{
	public static class ZalriroUtils
	{
		// GVLevelSelection marks a bonus trigger as shown with this key suffix and value.
		const string BONUS_KEY_SUFFIX = "b372a35e7959c6cfb54bb87a5b9c50c6";
		const string BONUS_SHOWN = "65e6609a73e41f92ebea7dac6c3f5d6c";

		// Levels whose first win leads back to the menu, where the bonus pack they unlock (bonusTrigger 1 to 3) is shown.
		public static readonly string[] TriggerLevels = { "103", "106", "109" };

		public static bool IsTriggerRecorded(string key)
		{
			return PlayerPrefs.GetInt(key, 0) == 1;
		}

		public static void RecordTrigger(string key)
		{
			PlayerPrefs.SetInt(key, 1);
		}

		public static bool BonusTriggered(int bonusTrigger)
		{
			return PlayerPrefs.GetString(bonusTrigger + BONUS_KEY_SUFFIX, string.Empty) == BONUS_SHOWN;
		}
	}
}

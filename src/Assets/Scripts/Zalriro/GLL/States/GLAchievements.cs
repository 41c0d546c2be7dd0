using UnityEngine;

namespace Zalriro.GameLogic.Menu
{
	// The player's achievements: finding a story object of the menu unlocks its achievement once ("story.<object>"), reported to Google Play when signed in.
	public class GLAchievements
	{
		private const string KEY_PREFIX = "achievement.";

		private static GLAchievements _instance;

		public static GLAchievements instance { get { return _instance ?? (_instance = new GLAchievements()); } }

		public void RecordStoryObject(string obj)
		{
			Unlock("story." + obj);
		}

		private void Unlock(string achievementId)
		{
			if (PlayerPrefs.GetInt(KEY_PREFIX + achievementId, 0) == 1)
				return;
			PlayerPrefs.SetInt(KEY_PREFIX + achievementId, 1);
			Debug.Log("Achievement unlocked: " + achievementId);
			GLGooglePlay.instance.UnlockAchievement(achievementId);
		}
	}
}

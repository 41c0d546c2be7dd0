// Stand-in for Google Play Games for Unity (PlayGamesPlatform, PlayGamesLocalUser): sign-in answers a local user (id "local", name "Player"), sign-out forgets it, unlocked achievements are kept, the UI windows are logged (the achievements window with the unlocked ids); state is fresh for each data folder.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace GooglePlayGames {
	public class PlayGamesLocalUser {
		public string id { get; private set; }
		public string userName { get; private set; }
		public bool authenticated { get; private set; }

		internal PlayGamesLocalUser() {
			id = string.Empty;
			userName = string.Empty;
		}

		public void Authenticate(Action<bool> callback) {
			// Sign-in always succeeds with no UI, whereas the real sign-in can fail or be
			// cancelled and then reports false.
			authenticated = true;
			id = "local";
			userName = "Player";
			Debug.Log("Google Play Games: signed in as " + userName + " (" + id + ")");
			if(callback != null) callback(true);
		}

		internal void SignOut() {
			authenticated = false;
			id = string.Empty;
			userName = string.Empty;
			Debug.Log("Google Play Games: signed out");
		}
	}

	public class PlayGamesPlatform {
		static PlayGamesPlatform _instance;
		static string _instancePath;

		public static PlayGamesPlatform Instance {
			get {
				if(_instance == null || _instancePath != Application.persistentDataPath) {
					_instance = new PlayGamesPlatform();
					_instancePath = Application.persistentDataPath;
				}
				return _instance;
			}
		}

		public PlayGamesLocalUser localUser { get; private set; }
		public ISavedGameClient SavedGame { get; private set; }
		readonly List<string> _unlocked = new List<string>();

		PlayGamesPlatform() {
			localUser = new PlayGamesLocalUser();
			SavedGame = new LocalSavedGameClient(localUser);
		}

		public void SignOut() {
			localUser.SignOut();
		}

		public void UnlockAchievement(string achievementID, Action<bool> callback) {
			// Unlocks and reports true even when signed out, whereas Play Games reports false
			// without authentication.
			if(!_unlocked.Contains(achievementID)) _unlocked.Add(achievementID);
			Debug.Log("Google Play Games: achievement " + achievementID + " unlocked");
			if(callback != null) callback(true);
		}

		public void ShowAchievementsUI() {
			Debug.Log("Google Play Games: achievements window" + (localUser.authenticated ? " (unlocked: " + string.Join(", ", _unlocked) + ")" : " refused: not signed in"));
		}

		public void ShowLeaderboardUI() {
			Debug.Log("Google Play Games: leaderboard window" + (localUser.authenticated ? string.Empty : " refused: not signed in"));
		}
	}
}

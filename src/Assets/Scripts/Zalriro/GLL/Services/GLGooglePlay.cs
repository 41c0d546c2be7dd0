/*
 * Wraps Google Play Games in one scene component for sign-in, achievements, leaderboards and saved
 * games. Saved-game work keeps state: Open stores the opened metadata in _opened, then
 * SaveGameState commits to it or Read reads from it. Every commit clears _opened, whether it
 * succeeds or fails, so each save needs a fresh Open. Failures of sign-in or commit are reported
 * through the Error event, tagged with the kind of failure.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

namespace Zalriro.GameLogic
{
	public enum GPSState { LoggedOut, LoggedIn }

	public static class GooglePlayCommonData
	{
		public enum Error { Authentication, SavedGameData }
	}

	public class GooglePlayErrorEventArgs : EventArgs
	{
		public GooglePlayCommonData.Error Error { get; private set; }

		public GooglePlayErrorEventArgs(GooglePlayCommonData.Error error)
		{
			Error = error;
		}
	}

	public class GPSStateChangedEventArgs : EventArgs
	{
		public GPSState State { get; private set; }

		public GPSStateChangedEventArgs(GPSState state)
		{
			State = state;
		}
	}

	public class GLGooglePlay : MonoBehaviour
	{
		public static GLGooglePlay instance;

		public event EventHandler<GooglePlayErrorEventArgs> Error;
		public event EventHandler DataSaved;
		public event EventHandler Authenticated;

		ISavedGameMetadata _opened;

		/// <summary>
		/// Read live from the platform on each call; nothing is cached.
		/// </summary>
		public bool IsAuthenticated { get { return PlayGamesPlatform.Instance.localUser.authenticated; } }

		public PlayGamesLocalUser LocalUser { get { return PlayGamesPlatform.Instance.localUser; } }

		internal void Awake()
		{
			// A second copy destroys only this component, not its GameObject, and the first
			// instance stays.
			if (instance != null && instance != this)
			{
				DestroyImmediate(this);
				return;
			}
			instance = this;
		}

		public void Authenticate(Action<bool> callback)
		{
			// On success, Authenticated is raised before the callback runs; on failure,
			// Error(Authentication) is raised first. The callback may be null.
			LocalUser.Authenticate((bool success) =>
			{
				if (success)
				{
					if (Authenticated != null) Authenticated(this, EventArgs.Empty);
				}
				else
				{
					OnError(GooglePlayCommonData.Error.Authentication);
				}

				if (callback != null) callback(success);
			});
		}

		public void SignOut()
		{
			PlayGamesPlatform.Instance.SignOut();
		}

		public void UnlockAchievement(string achievementId)
		{
			// When the player is not signed in, the unlock is dropped, not queued; the null
			// callback ignores the result.
			if (IsAuthenticated) PlayGamesPlatform.Instance.UnlockAchievement(achievementId, null);
		}

		public void ShowAchievementsWindow()
		{
			PlayGamesPlatform.Instance.ShowAchievementsUI();
		}

		public void ShowLeaderboardWindow()
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
		}

		// Opens the saved game; SaveGameState and Read then work on it.
		public void Open(string name, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
		{
			// Conflicting copies resolve to the one with the longest playtime; data may come from
			// the cache or the network.
			PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(name, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime,
				(SavedGameRequestStatus status, ISavedGameMetadata metadata) =>
				{
					// Only a successful open keeps the metadata; a failed one clears _opened. The
					// callback is invoked without a null check, so it must be set.
					_opened = status == SavedGameRequestStatus.Success ? metadata : null;
					callback(status, metadata);
				});
		}

		public void SaveGameState(byte[] data, TimeSpan playedTime)
		{
			// The description records the local time of the save; the played time comes from the
			// caller.
			SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
				.WithUpdatedPlayedTime(playedTime)
				.WithUpdatedDescription("Saved game at " + DateTime.Now)
				.Build();

			// Commits to whatever Open last stored; the callback clears _opened whatever the
			// status.
			PlayGamesPlatform.Instance.SavedGame.CommitUpdate(_opened, update, data, (SavedGameRequestStatus status, ISavedGameMetadata metadata) =>
			{
				_opened = null;
				if (status == SavedGameRequestStatus.Success)
				{
					if (DataSaved != null) DataSaved(this, EventArgs.Empty);
				}
				else
				{
					OnError(GooglePlayCommonData.Error.SavedGameData);
				}
			});
		}

		public void Read(Action<SavedGameRequestStatus, byte[]> callback)
		{
			// Reads the game last opened. Read leaves _opened as it is, so several reads may
			// follow one Open until a commit clears it.
			PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(_opened, callback);
		}

		void OnError(GooglePlayCommonData.Error error)
		{
			if (Error != null) Error(this, new GooglePlayErrorEventArgs(error));
		}
	}
}

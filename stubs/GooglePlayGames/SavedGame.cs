// Stand-in for Google Play Games saved games (GooglePlayGames.BasicApi.SavedGame): each saved game is a file "gps-<name>.sav" under Application.persistentDataPath, its played time and description in "gps-<name>.meta".
using System;
using System.IO;
using UnityEngine;

namespace GooglePlayGames.BasicApi {
	public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
}

namespace GooglePlayGames.BasicApi.SavedGame {
	public enum SavedGameRequestStatus { Success = 1, TimeoutError = -1, InternalError = -2, AuthenticationError = -3, BadInputError = -4 }

	public enum ConflictResolutionStrategy { UseLongestPlaytime, UseOriginal, UseUnmerged }

	public interface ISavedGameMetadata {
		bool IsOpen { get; }
		string Filename { get; }
	}

	public struct SavedGameMetadataUpdate {
		internal string description;
		internal TimeSpan? playedTime;

		public struct Builder {
			string _description;
			TimeSpan? _playedTime;

			public Builder WithUpdatedDescription(string description) {
				_description = description;
				return this;
			}

			public Builder WithUpdatedPlayedTime(TimeSpan playedTime) {
				_playedTime = playedTime;
				return this;
			}

			public SavedGameMetadataUpdate Build() {
				return new SavedGameMetadataUpdate { description = _description, playedTime = _playedTime };
			}
		}
	}

	public interface ISavedGameClient {
		void OpenWithAutomaticConflictResolution(string filename, BasicApi.DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}

	class LocalSavedGameMetadata : ISavedGameMetadata {
		public bool IsOpen { get; set; }
		public string Filename { get; set; }
		public string Description { get; set; }
		public TimeSpan TotalTimePlayed { get; set; }

		internal string DataPath { get { return Path.Combine(Application.persistentDataPath, "gps-" + Filename + ".sav"); } }
		internal string MetaPath { get { return Path.Combine(Application.persistentDataPath, "gps-" + Filename + ".meta"); } }
	}

	class LocalSavedGameClient : ISavedGameClient {
		readonly PlayGamesLocalUser _user;

		internal LocalSavedGameClient(PlayGamesLocalUser user) {
			_user = user;
		}

		/// <summary>
		/// The data source and conflict strategy are ignored: each name maps to one local file, so
		/// no conflict ever arises.
		/// </summary>
		public void OpenWithAutomaticConflictResolution(string filename, BasicApi.DataSource source, ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
			var metadata = new LocalSavedGameMetadata { Filename = filename, Description = string.Empty, IsOpen = !string.IsNullOrEmpty(filename) };
			SavedGameRequestStatus status = Check(metadata);
			if(status == SavedGameRequestStatus.Success && File.Exists(metadata.MetaPath)) {
				string[] lines = File.ReadAllLines(metadata.MetaPath);
				metadata.TotalTimePlayed = TimeSpan.FromTicks(long.Parse(lines[0]));
				metadata.Description = lines.Length > 1 ? lines[1] : string.Empty;
			}
			Debug.Log("Google Play Games: open saved game \"" + filename + "\" -> " + status);
			callback(status, status == SavedGameRequestStatus.Success ? metadata : null);
		}

		public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback) {
			SavedGameRequestStatus status = Check(metadata);
			byte[] data = null;
			if(status == SavedGameRequestStatus.Success) {
				string path = ((LocalSavedGameMetadata)metadata).DataPath;
				data = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
			}
			Debug.Log("Google Play Games: read saved game -> " + status + (data != null ? " (" + data.Length + " bytes)" : string.Empty));
			completedCallback(status, data);
		}

		public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData, Action<SavedGameRequestStatus, ISavedGameMetadata> callback) {
			SavedGameRequestStatus status = Check(metadata);
			if(status == SavedGameRequestStatus.Success && updatedBinaryData == null) status = SavedGameRequestStatus.BadInputError;
			LocalSavedGameMetadata saved = null;
			if(status == SavedGameRequestStatus.Success) {
				var open = (LocalSavedGameMetadata)metadata;
				saved = new LocalSavedGameMetadata {
					Filename = open.Filename,
					Description = updateForMetadata.description ?? open.Description,
					TotalTimePlayed = updateForMetadata.playedTime ?? open.TotalTimePlayed,
				};
				open.IsOpen = false;
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllBytes(saved.DataPath, updatedBinaryData);
				File.WriteAllLines(saved.MetaPath, new[] { saved.TotalTimePlayed.Ticks.ToString(), saved.Description });
			}
			Debug.Log("Google Play Games: commit saved game -> " + status + (saved != null ? " (" + updatedBinaryData.Length + " bytes)" : string.Empty));
			if(callback != null) callback(status, saved);
		}

		SavedGameRequestStatus Check(ISavedGameMetadata metadata) {
			if(!_user.authenticated) return SavedGameRequestStatus.AuthenticationError;
			var local = metadata as LocalSavedGameMetadata;
			return local != null && local.IsOpen ? SavedGameRequestStatus.Success : SavedGameRequestStatus.BadInputError;
		}
	}
}

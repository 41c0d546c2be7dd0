// The iCloud key-value store has no SDK here: GLICloud itself keeps the saved value plainly, in the file "icloud-kvs.dat" under Application.persistentDataPath.
using System;
using System.IO;
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.GameLogic
{
	/// <summary>
	/// Carries the raw text read back from the store file.
	/// </summary>
	public class ICloudDataLoadedEventArgs : EventArgs
	{
		public string Data { get; private set; }

		public ICloudDataLoadedEventArgs(string data)
		{
			Data = data;
		}
	}

	public class GLICloud : GameBehaviour
	{
		public static GLICloud Instance { get; private set; }

		public event EventHandler Initialized;
		public event EventHandler ErrorHappened;
		public event EventHandler<ICloudDataLoadedEventArgs> DataLoaded;

		/// <summary>
		/// Built again on each access from Application.persistentDataPath.
		/// </summary>
		static string StorePath { get { return Path.Combine(Application.persistentDataPath, "icloud-kvs.dat"); } }

		internal void Awake()
		{
			if (Instance != null && Instance != this)
			{
				// Keeps the first instance; a later copy removes only its own component.
				DestroyImmediate(this);
				return;
			}
			Instance = this;
		}

		// Each scene's listeners learn that the store is there.
		internal override void VStart()
		{
			base.VStart();
			if (Initialized != null) Initialized(this, EventArgs.Empty);
		}

		/// <summary>
		/// Static, so it works without an instance. Each write replaces the whole file. Exceptions
		/// are caught, logged and reported through ErrorHappened instead of being thrown.
		/// </summary>
		public static void Save(string data)
		{
			try
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(StorePath, data);
				Debug.Log("iCloud: saved " + data.Length + " characters");
			}
			catch (Exception e)
			{
				OnError("save", e.Message);
			}
		}

		public static void Load()
		{
			// A missing file counts as an error, so listeners get ErrorHappened, not DataLoaded
			// with empty text.
			if (!File.Exists(StorePath))
			{
				OnError("load", "nothing saved");
				return;
			}

			string data = File.ReadAllText(StorePath);
			Debug.Log("iCloud: loaded " + data.Length + " characters");
			// Without a live Instance, the loaded text is only logged.
			if (Instance != null && Instance.DataLoaded != null) Instance.DataLoaded(Instance, new ICloudDataLoadedEventArgs(data));
		}

		static void OnError(string action, string message)
		{
			Debug.LogWarning("iCloud: " + action + " failed: " + message);
			// Listeners get no detail; the action and the message go only to the log.
			if (Instance != null && Instance.ErrorHappened != null) Instance.ErrorHappened(Instance, EventArgs.Empty);
		}
	}
}

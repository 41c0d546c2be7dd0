/*
 * Two contracts for the data layer. IGDEvents lists the notifications it raises: audio and
 * accelerometer toggles, progress and errors of remote load and save, local load, and the
 * confirmation to replace data. IGDCommands lists the operations callers may run. GDEventsHandler
 * implements both.
 */
using System;
using Zalriro.GameData.Models;

namespace Zalriro.GameData.Interfaces
{
	public interface IGDEvents
	{
		event OnAudioStateChangedHandler OnMusicMuteChanged;
		event OnAudioStateChangedHandler OnSoundMuteChanged;
		event OnAudioStateChangedHandler OnUseAcceleroChanged;
		event EventHandler RemoteDataLoaded;
		event EventHandler RemoteDataSaved;
		event EventHandler RemoteDataLoading;
		event EventHandler RemoteDataErrorOccured;
		event EventHandler DataLoaded;
		event EventHandler GPSConfirmReplaceData;
	}

	public interface IGDCommands
	{
		ModelGame GetData();
		void SaveGameData();
		void SetDirectionMode(DirectionMode mode);
		void ToggleAcceleroControl();
		void ToggleMusic();
		void ToggleSound();
		void ResetData();
		void Synchronize(SyncAction action);
	}
}

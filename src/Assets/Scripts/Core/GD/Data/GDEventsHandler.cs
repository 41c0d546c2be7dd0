/*
 * Exposes GDDataManager's singleton to the other layers through IGDEvents and IGDCommands. Every
 * event accessor adds or removes the handler directly on GDDataManager.instance, so the
 * subscriptions live on that manager and not on this component. The commands forward either to the
 * instance or to GDDataManager's static members (ModelGame, SaveGameData).
 */
using System;
using Lib.GameEngine.States;
using Zalriro.GameData.Interfaces;
using Zalriro.GameData.Models;
using Zalriro.GameLogic;

namespace Zalriro.GameData.States
{
	// The data layer as the other layers see it: GDDataManager's events and commands under their interface names.
	public class GDEventsHandler : GameBehaviour, IGDEvents, IGDCommands
	{
		/// <summary>
		/// This is read again on each access, so it follows whatever GDDataManager.instance holds
		/// at that moment.
		/// </summary>
		static GDDataManager Data { get { return GDDataManager.instance; } }

		public event OnAudioStateChangedHandler OnMusicMuteChanged { add { Data.OnMusicMuteChanged += value; } remove { Data.OnMusicMuteChanged -= value; } }
		public event OnAudioStateChangedHandler OnSoundMuteChanged { add { Data.OnSoundMuteChanged += value; } remove { Data.OnSoundMuteChanged -= value; } }
		public event OnAudioStateChangedHandler OnUseAcceleroChanged { add { Data.OnUseAcceleroChanged += value; } remove { Data.OnUseAcceleroChanged -= value; } }
		public event EventHandler RemoteDataLoaded { add { Data.RemoteDataLoaded += value; } remove { Data.RemoteDataLoaded -= value; } }
		public event EventHandler RemoteDataSaved { add { Data.RemoteDataSaved += value; } remove { Data.RemoteDataSaved -= value; } }
		public event EventHandler RemoteDataLoading { add { Data.RemoteDataLoading += value; } remove { Data.RemoteDataLoading -= value; } }
		/// <summary>
		/// Maps to GDDataManager.RemoteDataError; only the interface name differs.
		/// </summary>
		public event EventHandler RemoteDataErrorOccured { add { Data.RemoteDataError += value; } remove { Data.RemoteDataError -= value; } }
		public event EventHandler DataLoaded { add { Data.DataLoaded += value; } remove { Data.DataLoaded -= value; } }
		public event EventHandler GPSConfirmReplaceData { add { Data.GPSConfirmReplaceData += value; } remove { Data.GPSConfirmReplaceData -= value; } }

		public ModelGame GetData()
		{
			// The static ModelGame answers this, not the instance.
			return GDDataManager.ModelGame;
		}

		public void SaveGameData()
		{
			// Static call, so it needs no live GDDataManager.instance.
			GDDataManager.SaveGameData();
		}

		public void SetDirectionMode(DirectionMode mode)
		{
			Data.SetDirectionMode(mode);
		}

		public void ToggleAcceleroControl()
		{
			Data.ToggleAcceleroAction();
		}

		public void ToggleMusic()
		{
			Data.ToggleMusic();
		}

		public void ToggleSound()
		{
			Data.ToggleSound();
		}

		public void ResetData()
		{
			Data.ResetData();
		}

		// Google Play saved games once signed in there; otherwise the iCloud store, when the scene has one.
		public void Synchronize(SyncAction action)
		{
			// Google Play is also chosen when no GLICloud exists. For example, a player who is
			// signed out and has no GLICloud in the scene still reaches SynchronizeGPS, where the
			// sign-in state decides what happens next.
			if (GLGooglePlay.instance.IsAuthenticated || GLICloud.Instance == null)
			{
				Data.SynchronizeGPS(action);
			}
			else
			{
				// Reached only when the Google Play user is not authenticated and
				// GLICloud.Instance is set.
				Data.SynchronizeICloud(action);
			}
		}
	}
}

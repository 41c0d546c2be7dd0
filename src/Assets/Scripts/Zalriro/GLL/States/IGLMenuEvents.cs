/*
 * Contracts for the main menu's logic. Its events cover Google Play sign-in, first launch, iCloud
 * readiness and errors, retention crystals, remote config and rewarded videos. Its commands cover
 * collecting a crystal, Google Play actions, rewarded video, free store actions and story objects.
 */
using System;

namespace Zalriro.GameLogic.Interfaces
{
	public interface IGLMenuEvents
	{
		event EventHandler<GPSStateChangedEventArgs> GPSStateChanged;
		event EventHandler FirstTimeLaunched;
		event EventHandler ICloudInitialized;
		event EventHandler ICloudErrorHappened;
		event EventHandler<CrystalsPoppedEventArgs> CrystalsPopped;
		event EventHandler<ConfigReceivedEventArgs> ConfigReceived;
		event EventHandler<RewardedVideoStateChangedEventArgs> RewardedVideoStateChanged;
	}

	public interface IGLMenuCommands
	{
		void CollectCrystal();
		void GPSAction(GPSActionEnum action);
		void ShowRewardedVideo();
		void DoFreeAction(string storeId);
		void RecordStoryObject(string obj);
	}
}

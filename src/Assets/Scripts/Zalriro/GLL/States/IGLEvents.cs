/*
 * Contracts between the logic layer and the views. IGLEvents gathers the notifications a view may
 * listen to: level state and ads, game data, the hero's state, hits, powerups, larvas and help
 * boxes, finger digging, the local store and market purchases, Facebook ranking and errors, audio
 * and accelerometer flags, and received config. Several of its delegate types are GLHero's and
 * GDDataManager's own, renamed by the global usings of GLDelegates. IGLCommands goes the other
 * way: level flow, purchases, Facebook connect and share, steering and motor, ads and premium.
 */
using System;

namespace Zalriro.GameLogic.Interfaces
{
	public interface IGLEvents
	{
		event OnLevelStateChangedHandler OnLevelStateChanged;
		event EventHandler AdvertisementEnded;
		event OnGameDataChangedHandler OnGameDataChanged;
		event OnPlayerStateChangedHandler OnPlayerStateChanged;
		event OnPlayerHitHandler OnPlayerHit;
		event OnPowerupConsumedHandler OnPowerupConsumed;
		event OnPowerupEndedHandler OnPowerupEnded;
		event OnPowerupCooldownHandler OnPowerupCooldown;
		event OnLarvaCollectedHandler OnLarvaCollected;
		event OnHelpBoxCollectedHandler OnHelpBoxCollected;
		event OnFingerDigHandler OnFingerDig;
		event OnFingerDigFailedHandler OnFingerDigFailed;
		event OnTotalLarvaChangedHandler OnTotalLarvaChanged;
		event EventHandler<LocalStoreInitializedEventArgs> LocalStoreInitialized;
		event OnInsufficientFundsHandler OnInsufficientFunds;
		event OnVirtualItemPurchasedHandler OnVirtualItemPurchased;
		event OnItemEquippedHandler OnItemEquipped;
		event OnCurrencyAmountChangedHandler OnCurrencyAmountChanged;
		event OnItemPriceChangedHandler OnItemPriceChanged;
		event OnMarketItemPurchasedHandler OnMarketItemPurchased;
		event OnFacebookLoadingHandler OnFacebookLoading;
		event OnFacebookRankedHandler OnFacebookRanked;
		event OnFacebookErrorHandler OnFacebookError;
		event OnFacebookRandomAchieverHandler OnFacebookRandomAchiever;
		/// <summary>
		/// These three events share one delegate, GDDataManager.OnBooleanChangedHandler, under its
		/// alias.
		/// </summary>
		event OnAudioStateChangedHandler OnSoundMuteChanged;
		event OnAudioStateChangedHandler OnMusicMuteChanged;
		event OnAudioStateChangedHandler OnUseAcceleroChanged;
		event EventHandler<ConfigReceivedEventArgs> ConfigReceived;
	}

	public interface IGLCommands
	{
		string GetCurrentLevel();
		int GetCurrentWorld();
		void BuyPowerup(int bonusId);
		void StartLevel();
		void PauseLevel();
		void ResumeLevel();
		void ReloadLevel();
		void NextLevel();
		void QuitLevel();
		/// <summary>
		/// Three independent flags passed with the connect request.
		/// </summary>
		void FBConnect(bool saveScores, bool getAchiever, bool share);
		void FBShareScore();
		void SetDirectionMode(DirectionMode mode);
		void ChangePlayerDirection(int direction);
		void ToggleHeroMotor();
		void ShowAdvertisement();
		void BuyPremium();
	}
}

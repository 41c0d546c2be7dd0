/*
 * Connects the level scene's game-logic singletons (level states, hero, terrain, scores, store,
 * Facebook manager, network) and the game-data layer to one object that the rest of the game can
 * talk to. Each source event is caught by a handler in VSubscribeToInternal or
 * VSubscribeToExternal and raised again as this class's own event, skipped when nobody listens.
 * Command methods pass straight through to the matching singleton or to GDCommands. Level state
 * changes go through LevelStateChangedDispatcher, which saves game data on Won, Lost and Reloaded
 * and, on Reloaded, fetches it again through FetchData before telling listeners. GDCommands must
 * be set in VGetReferences before VStart runs FetchData.
 */
using Zalriro.GameData.Interfaces;
using Zalriro.GameData.States;
using Zalriro.GameLogic.Interfaces;
using Lib.GameEngine.States;
using Lib.Utils;
using System;

namespace Zalriro.GameLogic.States
{
    /// <summary>
    /// Serves as both the command interface and the event interface of the game-logic layer for a
    /// level scene.
    /// </summary>
    public class GLEventsHandler : EventsHandler, IGLCommands, IGLEvents
    {
        #region Fields
        //<-----------Managers----------->
        private IGDEvents GDEvents;
        /// <summary>
        /// The same object as GDEvents, seen through its command interface; null if that object
        /// does not implement IGDCommands.
        /// </summary>
        private IGDCommands GDCommands;
        #endregion

        #region Constructors
        //<-----------Public----------->
        public GLEventsHandler() : base() { }
		#endregion

		#region Events
		//<-----------Public----------->
		public event OnLevelStateChangedHandler OnLevelStateChanged;
        public event EventHandler AdvertisementEnded;
        public event OnGameDataChangedHandler OnGameDataChanged;
        public event OnPlayerStateChangedHandler OnPlayerStateChanged;
        public event OnPlayerHitHandler OnPlayerHit;
        public event OnPowerupConsumedHandler OnPowerupConsumed;
        public event OnPowerupCooldownHandler OnPowerupCooldown;
        public event OnPowerupEndedHandler OnPowerupEnded;
        public event OnLarvaCollectedHandler OnLarvaCollected;
        public event OnHelpBoxCollectedHandler OnHelpBoxCollected;
        public event OnFingerDigHandler OnFingerDig;
        public event OnFingerDigFailedHandler OnFingerDigFailed;
        public event OnTotalLarvaChangedHandler OnTotalLarvaChanged;
        public event EventHandler<LocalStoreInitializedEventArgs> LocalStoreInitialized;
        public event OnInsufficientFundsHandler OnInsufficientFunds;
        public event OnVirtualItemPurchasedHandler OnVirtualItemPurchased;
        public event OnItemEquippedHandler OnItemEquipped;
        public event OnCurrencyAmountChangedHandler OnCurrencyAmountChanged;
        public event OnItemPriceChangedHandler OnItemPriceChanged;
        public event OnMarketItemPurchasedHandler OnMarketItemPurchased;
        public event OnFacebookLoadingHandler OnFacebookLoading;
        public event OnFacebookDisconnectedHandler OnFacebookDisconnected;
        public event OnFacebookRankedHandler OnFacebookRanked;
        public event OnFacebookErrorHandler OnFacebookError;
        public event OnFacebookRandomAchieverHandler OnFacebookRandomAchiever;
        public event OnAudioStateChangedHandler OnSoundMuteChanged;
        public event OnAudioStateChangedHandler OnMusicMuteChanged;
        public event OnAudioStateChangedHandler OnUseAcceleroChanged;
        public event EventHandler<ConfigReceivedEventArgs> ConfigReceived;
        #endregion

        #region Internal
        /// <summary>
        /// One GDEventsHandler supplies both data events and data commands, so only one scene
        /// lookup is made.
        /// </summary>
        protected override void VGetReferences()
        {
            base.VGetReferences();
            GDEvents = GameObjectUtils.FindObjectOfType<GDEventsHandler>();
            // An "as" cast, so this gives null rather than throwing when the interface is missing,
            // and later GDCommands calls would then fail.
            GDCommands = GDEvents as IGDCommands;
        }

        /// <summary>
        /// Loads game data once the base start-up has run, so listeners get an initial
        /// OnGameDataChanged and GLLevelStates has its GameData.
        /// </summary>
        internal override void VStart()
        {
            base.VStart();
            FetchData();
        }

		#endregion
		#region MonoBehaviour
		/// <summary>
		/// ConfigReceived is the only subscription made through a named method, so it is the one
		/// removed here; the other relays are anonymous delegates.
		/// </summary>
		private void OnDestroy()
		{
            GLNetwork.instance.ConfigReceived -=
                OnConfigReceived;
		}
        #endregion

        #region IGLServices
        //<-----------Public----------->
        public string GetCurrentLevel()
        {
            // GameData is only assigned through GLLevelStates.GameDataChanged, which FetchData
            // calls, so this reads the data from the last fetch.
            return GLLevelStates.instance.GameData.currentLevelData.levelId;
        }

        public int GetCurrentWorld()
		{
            return GLLevelStates.instance.GameData.currentWorldData.number;
		}

        /// <summary>
        /// Buys through the in-game store instance, which raises purchase or insufficient-funds
        /// events that VSubscribeToInternal relays.
        /// </summary>
        public void BuyPowerup(int bonusId)
        {
            GLStore.InGameInstance.BuyBonus(bonusId);
        }

        public void StartLevel()
        {
            GLLevelStates.instance.StartLevel();
        }

        public void PauseLevel()
        {
            GLLevelStates.instance.PauseLevel();
        }

        public void ResumeLevel()
        {
            GLLevelStates.instance.ResumeLevel();
        }

        public void ReloadLevel()
        {
            GLLevelStates.instance.ReloadLevel();
        }

        public void NextLevel()
        {
            GLLevelStates.instance.NextLevel();
        }

        public void QuitLevel()
        {
            // Passes true so that the level raises Quit and then loads the "Main Menu" scene.
            GLLevelStates.instance.QuitLevel(true);
        }

        /// <summary>
        /// The three flags are passed unchanged to the Facebook login, which uses them once the
        /// connection finishes.
        /// </summary>
        public void FBConnect(bool saveScores, bool getAchiever, bool share)
        {
            GLFacebookManager.instance.Login(saveScores, getAchiever, share);
        }

        public void FBShareScore()
        {
            GLFacebookManager.instance.ShareScore();
        }

        public void SetDirectionMode(DirectionMode mode)
        {
            GDCommands.SetDirectionMode(mode);
        }

        public void ChangePlayerDirection(int direction)
        {
            GLHero.instance.ChangeDirection(direction);
        }

        public void ToggleHeroMotor()
        {
            GLHero.instance.ToggleMotor();
        }

        public void SetPlayerControlType(bool accelerometer)
        {
            // Maps the flag onto a direction mode: true gives Accelerometer and false gives
            // Buttons; SetDirectionMode can also be called directly with any mode.
            GDCommands.SetDirectionMode(accelerometer ? DirectionMode.Accelerometer : DirectionMode.Buttons);
        }

        public void ShowAdvertisement()
        {
            GLLevelStates.instance.LaunchAd();
        }

        /// <summary>
        /// Buys the store item with the fixed id "pack.premium".
        /// </summary>
        public void BuyPremium()
        {
            GLStore.InGameInstance.BuyItem("pack.premium");
        }
        #endregion

        #region Protected
        /// <summary>
        /// Hooks every game-logic singleton of the level scene, so each must already have its
        /// instance set when this runs. Level state changes go to the dispatcher so saving and
        /// refetching happen before the state is relayed; the other events are re-raised with the
        /// same arguments.
        /// </summary>
        protected override void VSubscribeToInternal()
        {
            //<-----GLLevelStates----->
            GLLevelStates.instance.OnLevelStateChanged +=
                LevelStateChangedDispatcher;
            // Re-raised with this handler as sender, keeping the original event args.
            GLLevelStates.instance.AdvertisementEnded +=
                 (object sender, EventArgs e) =>
                 {
                     if (AdvertisementEnded != null)
                     {
                         AdvertisementEnded(this, e);
                     }
                 };

            //<-----GLHero----->
            GLHero.instance.OnPlayerStateChanged +=
                delegate (HeroState state)
                {
                    if (OnPlayerStateChanged != null)
                    {
                        OnPlayerStateChanged(state);
                    }
                };

            GLHero.instance.OnHit +=
                delegate ()
                {
                    if (OnPlayerHit != null)
                    {
                        OnPlayerHit();
                    }
                };

            GLHero.instance.OnHelpBoxCollected +=
                delegate (string message)
                {
                    if (OnHelpBoxCollected != null)
                    {
                        OnHelpBoxCollected(message);
                    }
                };

            // The hero event name is kept as the hero declares it; it is relayed under the
            // OnPowerupConsumed name.
            GLHero.instance.OnPowerupConsummed +=
                delegate (int index, bool hasCooldown, bool reset)
                {
                    if (OnPowerupConsumed != null)
                    {
                        OnPowerupConsumed(index, hasCooldown, reset);
                    }
                };

            GLHero.instance.OnPowerupCooldown +=
                delegate (int index, int cooldown)
                {
                    if (OnPowerupCooldown != null)
                    {
                        OnPowerupCooldown(index, cooldown);
                    }
                };

            GLHero.instance.OnPowerupEnded +=
                delegate (int index)
                {
                    if (OnPowerupEnded != null)
                    {
                        OnPowerupEnded(index);
                    }
                };

            GLHero.instance.OnLarvaCollected +=
                delegate (int amount, bool reached)
                {
                    if (OnLarvaCollected != null)
                    {
                        OnLarvaCollected(amount, reached);
                    }
                };

            //<-----GLTerrain----->
            GLTerrain.instance.OnFingerDig +=
                delegate (float x, float y, float jaugeLevel)
                {
                    if (OnFingerDig != null)
                    {
                        OnFingerDig(x, y, jaugeLevel);
                    }
                };

            GLTerrain.instance.OnFingerDigFailed +=
                delegate ()
                {
                    if (OnFingerDigFailed != null)
                    {
                        OnFingerDigFailed();
                    }
                };

            //<-----GLScore----->
            GLScores.instance.OnTotalLarvaChanged +=
                delegate (int amount)
                {
                    if (OnTotalLarvaChanged != null)
                    {
                        OnTotalLarvaChanged(amount);
                    }
                };

            //<-----GLStore----->
            GLStore.InGameInstance.LocalStoreInitialized +=
                (object sender, LocalStoreInitializedEventArgs e) =>
                {
                    if (LocalStoreInitialized != null)
                    {
                        LocalStoreInitialized(this, e);
                    }
                };

            GLStore.InGameInstance.OnInsufficientFunds +=
                delegate ()
                {
                    if (OnInsufficientFunds != null)
                    {
                        OnInsufficientFunds();
                    }
                };

            GLStore.InGameInstance.OnVirtualItemPurchased +=
                delegate (string itemId, int priceInCrystals)
                {
                    if (OnVirtualItemPurchased != null)
                    {
                        OnVirtualItemPurchased(itemId, priceInCrystals);
                    }
                };

            GLStore.InGameInstance.OnMarketItemPurchased +=
                delegate (string item, decimal price, string currency)
                {
                    if (OnMarketItemPurchased != null)
                    {
                        OnMarketItemPurchased(item, price, currency);
                    }
                };

            // All five item details, including the in-game and menu sprite names and the log flag,
            // are passed through unchanged.
            GLStore.InGameInstance.OnItemEquipped +=
                delegate (string itemId, string spriteIG, string spriteMenu, string category, bool log)
                {
                    if (OnItemEquipped != null)
                    {
                        OnItemEquipped(itemId, spriteIG, spriteMenu, category, log);
                    }
                };

            GLStore.InGameInstance.OnCurrencyAmountChanged +=
                delegate (int balance, int amountAdded)
                {
                    if (OnCurrencyAmountChanged != null)
                    {
                        OnCurrencyAmountChanged(balance, amountAdded);
                    }
                };

            GLStore.InGameInstance.OnItemPriceChanged +=
                delegate (string itemId, int price)
                {
                    if (OnItemPriceChanged != null)
                    {
                        OnItemPriceChanged(itemId, price);
                    }
                };

            //<-----GLFacebookManager----->
            GLFacebookManager.instance.OnFacebookLoading +=
                delegate ()
                {
                    if (OnFacebookLoading != null)
                    {
                        OnFacebookLoading();
                    }
                };

            GLFacebookManager.instance.OnFacebookDisconnected +=
                delegate ()
                {
                    if (OnFacebookDisconnected != null)
                    {
                        OnFacebookDisconnected();
                    }
                };

            GLFacebookManager.instance.OnFacebookRanked +=
                delegate (System.Collections.Generic.List<GLFacebookProfile> serverRanking, GLFacebookProfile myProfile, System.Collections.Generic.Dictionary<long, GLFacebookProfile> friendsPlaying)
                {
                    if (OnFacebookRanked != null)
                    {
                        OnFacebookRanked(serverRanking, myProfile, friendsPlaying);
                    }
                };

            GLFacebookManager.instance.OnFacebookError +=
                delegate (int errorType, string message)
                {
                    if (OnFacebookError != null)
                    {
                        OnFacebookError(errorType, message);
                    }
                };

            // Turns the profile into plain values: a null achiever becomes id -1 with an empty
            // first name, so listeners never get a null profile.
            GLFacebookManager.instance.OnFacebookRandomAchiever +=
                (GLFacebookProfile randomAchiever) =>
                {
                    if (OnFacebookRandomAchiever != null)
                    {
                        // Example: a null achiever raises OnFacebookRandomAchiever(-1, ""); a
                        // profile raises its id and first name.
                        OnFacebookRandomAchiever(randomAchiever == null ? -1 : randomAchiever.id,
                            randomAchiever == null ? string.Empty : randomAchiever.firstName);
                    }
                };

            // A named method is used here so OnDestroy can remove this handler.
            GLNetwork.instance.ConfigReceived +=
                OnConfigReceived;
        }

        /// <summary>
        /// Relays audio and control setting changes from the game-data layer, found in
        /// VGetReferences.
        /// </summary>
        protected override void VSubscribeToExternal()
        {
            //<-----GDEventsHandler----->
            GDEvents.OnMusicMuteChanged +=
                delegate (bool isMuted)
                {
                    if (OnMusicMuteChanged != null)
                    {
                        OnMusicMuteChanged(isMuted);
                    }
                };

            GDEvents.OnSoundMuteChanged +=
                delegate (bool isMuted)
                {
                    if (OnSoundMuteChanged != null)
                    {
                        OnSoundMuteChanged(isMuted);
                    }
                };

            // Unlike the other relays, this one also acts on the game.
            GDEvents.OnUseAcceleroChanged +=
                delegate (bool useAccelero)
                {
                    // The hero takes the new accelerometer setting before any listener hears of
                    // it, and even when none is subscribed.
                    GLHero.instance.UseAccelero = useAccelero;
                    if (OnUseAcceleroChanged != null)
                    {
                        OnUseAcceleroChanged(useAccelero);
                    }
                };
        }

        /// <summary>
        /// Re-raises network config with this handler as sender.
        /// </summary>
        void OnConfigReceived(object sender, ConfigReceivedEventArgs e)
        {
            if(ConfigReceived != null)
            {
                ConfigReceived(this, e);
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Runs before OnLevelStateChanged listeners are told, so saved and refetched data are
        /// ready when they react.
        /// </summary>
        private void LevelStateChangedDispatcher(LevelState state)
        {
            switch (state)
            {
                // Won and Lost both save game data; GLLevelStates updates its success and lose
                // counters before raising these states.
                case LevelState.Won:
                case LevelState.Lost:
                    GDCommands.SaveGameData();
                    break;
                // A reload saves the finished attempt, then reloads the data so GLLevelStates
                // starts the retry from a fresh GameData.
                case LevelState.Reloaded:
                    GDCommands.SaveGameData();
                    // Calls GLLevelStates.GameDataChanged and raises OnGameDataChanged before the
                    // Reloaded state is relayed below.
                    FetchData();
                    break;
            }

            // Every state is relayed, including those with no save step such as Started or Paused.
            if (OnLevelStateChanged != null)
            {
                OnLevelStateChanged(state);
            }
        }

        /// <summary>
        /// Reads game data from the data layer and hands it to GLLevelStates; called from VStart
        /// and on each Reloaded state.
        /// </summary>
        private void FetchData()
        {
            var gameData = GDCommands.GetData();
            // A clone of the current level data, cast to Level, is passed alongside the live data
            // as the second argument to GameDataChanged.
            var currentLevelLastData = (Zalriro.GameData.Models.Level)gameData.currentLevelData.Clone();

            // Keeps the static level number in GLGlobalStates matching the level just fetched; it
            // stays -1 until the first fetch.
            GLGlobalStates.CurrentLevelNumber = gameData.currentLevelData.number;

            // Sets GLLevelStates.GameData, the level's succeed flag used by NextLevel, and the
            // "level" localization variable.
            GLLevelStates.instance.GameDataChanged(gameData, currentLevelLastData);

            if (OnGameDataChanged != null)
            {
                OnGameDataChanged();
            }
        }
        #endregion
    }
}

/*
 * Connects the menu views to the data and logic layers and to store callbacks. UI events from the
 * views become calls on the command interfaces or the store. Events from the data layer, the logic
 * layer and the store update the popups, shop, HUD and ants. Purchases and syncs follow one
 * pattern: they open the Loading popup, and a later completion, cancel or error event closes it,
 * with errors showing a shared error popup.
 */
using UnityEngine;
using Lib.Utils;
using Zalriro.GameLogic.Interfaces;
using Zalriro.GameLogic.States;
using Zalriro.GameData.Interfaces;
using Zalriro.GameData.States;
using Zalriro.GameView.Menu;
using Zalriro.GameData.Models;
using Zalriro.GameData;
using Zalriro.GameLogic;
using Zalriro.GameView.Audio;
using Soomla.Store;
using System.Collections.Generic;

using Lib.GameEngine.States;
using Lib.GameEngine.Inputs;


namespace Zalriro.GameView.States
{
	/// <summary>
	/// Both subscribe methods read fields that VGetReferences fills; any object it does not find
	/// leaves its field null.
	/// </summary>
	public class GVMenuEventsHandler : EventsHandler
	{
		#region consts

		/// <summary>
		/// The localization key for the shared error popup, used by the cloud error event, store
		/// errors and remote data errors.
		/// </summary>
		private const string ERROR_KEY = "global.label.connection.failed";
		#endregion

		#region Private Fields

		/// <summary>
		/// The game data events.
		/// </summary>
		private IGDEvents GDEvents;

		/// <summary>
		/// The game data commands.
		/// </summary>
		private IGDCommands GDCommands;

		/// <summary>
		/// The menu logic events.
		/// </summary>
		private IGLMenuEvents GLEvents;

		/// <summary>
		/// The menu logic commands.
		/// </summary>
		private IGLMenuCommands GLCommands;

		/// <summary>
		/// The m_settings popup.
		/// </summary>
		private GVPopupSettings m_settings;

		/// <summary>
		/// The m_pop up no crystal.
		/// </summary>
		private GVPopupNoCrystal m_popupNoCrystal;

		/// <summary>
		/// The m_confirm gps.
		/// </summary>
		private GVPopupConfirmGPS m_confirmGPS;

		/// <summary>
		/// The m_synchronize.
		/// </summary>
		private GVPopupSynchronize m_synchronize;

		/// <summary>
		/// The m_music.
		/// </summary>
		private GVHUDMenuMusics m_music;

		/// <summary>
		/// The m_sounds.
		/// </summary>
		private GVHUDMenuSounds m_sounds;

		/// <summary>
		/// The m_main.
		/// </summary>
		private GVViewMain m_main;

		/// <summary>
		/// The m_shop.
		/// </summary>
		private GVViewShop m_shop;

		private GVCutscene m_cutscene;

		private GVAnt _ant;

		private GVTutoAnt _tutoAnt;

		/// <summary>
        /// The m_level selection.
        /// </summary>
        private GVLevelSelection m_levelSelection;

		#endregion

		#region implemented abstract members of Behaviour

		/// <summary>
		/// Awake this instance.
		/// </summary>
		internal override void VAwake()
		{
			base.VAwake();
			// These store events are reached through the type, so they are static. They are
			// subscribed here and removed in OnDestroy; without the removal, the static delegates
			// would keep calling a destroyed handler.
			StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
			StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
			StoreEvents.OnMarketPurchase += OnMarketPurchase;
			StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
			StoreEvents.OnGoodBalanceChanged += OnGoodBalanceChanged;
		}

		internal void OnDestroy()
		{
			StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
			StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
			StoreEvents.OnMarketPurchase -= OnMarketPurchase;
			StoreEvents.OnUnexpectedStoreError -= OnUnexpectedStoreError;
			StoreEvents.OnGoodBalanceChanged -= OnGoodBalanceChanged;
		}

        /// <summary>
        /// Gets the references.
        /// </summary>
        protected override void VGetReferences()
		{
			GDEvents = GameObjectUtils.FindObjectOfType<GDEventsHandler>();
			// The same found object serves as both the event source and the command target; as
			// yields null if it does not implement the command interface.
			GDCommands = GDEvents as IGDCommands;

			GLEvents = GameObjectUtils.FindObjectOfType<GLMenuEventsHandler>();
			GLCommands = GLEvents as IGLMenuCommands;

			m_settings = FindObjectOfType<GVPopupSettings>();
			m_confirmGPS = FindObjectOfType<GVPopupConfirmGPS>();
			m_synchronize = FindObjectOfType<GVPopupSynchronize>();
			m_popupNoCrystal = FindObjectOfType<GVPopupNoCrystal>();

			m_music = FindObjectOfType<GVHUDMenuMusics>();
			m_sounds = FindObjectOfType<GVHUDMenuSounds>();

			m_shop = FindObjectOfType<GVViewShop>();

			m_main = FindObjectOfType<GVViewMain>();

			m_levelSelection = FindObjectOfType<GVLevelSelection>();

			m_cutscene = FindObjectOfType<GVCutscene>();

			_ant = FindObjectOfType<GVAnt>();
			_tutoAnt = FindObjectOfType<GVTutoAnt>();
		}
		
		#endregion

		#region Private Methods
		
        /// <summary>
        /// Subscribes to internal events.
        /// </summary>
        protected override void VSubscribeToInternal()
        {
			// Settings actions go straight to the data commands. The data layer reports the
			// changes back through the GDEvents handlers in VSubscribeToExternal, which update the
			// toggles and the HUD.
			m_settings.OnResetGameAction += () =>
			{
				GDCommands.ResetData();
			};
			m_settings.OnToggleMusicAction += () =>
			{
				GDCommands.ToggleMusic();
			};
			m_settings.OnToggleSoundAction += () =>
			{
				GDCommands.ToggleSound();
			};

			m_settings.OnToggleAcceleroControlAction += () =>
			{
				GDCommands.ToggleAcceleroControl();
			};

			m_settings.OnGooglePlayConnect += () =>
			{
				GLCommands.GPSAction(GPSActionEnum.Login);
			};
			m_settings.OnGooglePlayDisconnect += () =>
			{
				GLCommands.GPSAction(GPSActionEnum.Logout);
			};

			// Syncing does not start here. This opens the confirm popup, and its
			// ConfirmGPSPopupAction handler below does the work.
			m_settings.OnSyncGameAction += () =>
			{
				GVNavigationManager.OpenPopup(Popup.ConfirmGPS);
			};

			m_popupNoCrystal.ShowAd += (object sender, System.EventArgs e) =>
			{
				GLCommands.ShowRewardedVideo();
			};

			// Cancel, Close and None end the handler. Any other action shows the Loading popup
			// before Synchronize; the RemoteDataLoaded, RemoteDataSaved or RemoteDataErrorOccured
			// handlers close that popup.
			m_confirmGPS.ConfirmGPSPopupAction += (object sender, ConfirmGPSPopupActionEventArgs args) =>
			{
				if(args.SyncAction == SyncAction.Cancel || args.SyncAction == SyncAction.Close || args.SyncAction == SyncAction.None)
				{
					return;
				}

				GVNavigationManager.OpenPopup(Popup.Loading);
				GDCommands.Synchronize(args.SyncAction);
			};

			// Here only Load shows the Loading popup. Other non-cancel actions, including Close,
			// are passed to Synchronize without it.
			m_synchronize.SyncPopupAction += (object sender, SyncPopupActionEventArgs args) =>
			{
				if(args.action == SyncAction.Cancel || args.action == SyncAction.None)
				{
					return;
				}

				if(args.action == SyncAction.Load)
				{
					GVNavigationManager.OpenPopup(Popup.Loading);
				}
				GDCommands.Synchronize(args.action);
			};

			m_shop.OnBuyShopAction += (string s) =>
			{
				GLStore.MenuInstance.BuyItem(s);
			};

			m_shop.FreeShopAction += (object s, FreeShopActionEventArgs e) =>
			{
				GLCommands.DoFreeAction(e.StoreId);
			};

			m_shop.ShowAd += (object s, System.EventArgs e) =>
			{
				GLCommands.ShowRewardedVideo();
			};

			// Bonus pack purchases go to the store through OnBuyLevelBonusPack. The result returns
			// through OnVirtualItemPurchased and OnGoodBalanceChanged.
			m_levelSelection.LevelBonusBuyAction += (object s, LevelBonusBuyActionEventArgs e) => 
			{
				this.OnBuyLevelBonusPack(e.LevelsPackId);
			};

			m_main.CrystalCollected += (object sender, System.EventArgs e) => {

				GLCommands.CollectCrystal();
			};

			m_main.GPSAction += (object sender, GPSActionEventArgs e) => { 
				GLCommands.GPSAction(e.Action); 
			};

			// The story objects are found once, at subscription time, so objects created later get
			// no handler. Each click records the name of the clicked object's game object.
			GVStoryObject[] storyObjects = FindObjectsOfType<GVStoryObject>();
			foreach (var storyObject in storyObjects)
				storyObject.ObjectClicked += (s, e) => { 
					GLCommands.RecordStoryObject(((GVStoryObject)s).gameObject.name); 
				};
			
		}

        /// <summary>
        /// Subscribes to external events.
        /// </summary>
        protected override void VSubscribeToExternal()
        {
			// Store callbacks drive the shop's state: OnStoreInitialized sets premium and free
			// actions, and the purchase handlers update the shop, the ants and level selection.
			GLStore.MenuInstance.LocalStoreInitialized += this.OnStoreInitialized;
			
            GLStore.MenuInstance.OnVirtualItemPurchased += this.OnVirtualItemPurchased;
			GLStore.MenuInstance.OnMarketItemPurchased += this.OnMarketItemPurchased;

			GLEvents.ICloudInitialized += (object sender, System.EventArgs e) => {
				m_synchronize.Initialized = true;
			}; 

			GLEvents.ICloudErrorHappened += (object sender, System.EventArgs e) => {
				// The popup returned by OpenPopup is cast to GVPopupError so its key can be set,
				// which relies on Popup.Error opening that type.
				GVPopupError errorPopup = (GVPopupError)GVNavigationManager.OpenPopup(Popup.Error);
				errorPopup.ErrorKey = ERROR_KEY;
			}; 

			GLEvents.GPSStateChanged += (object sender, GPSStateChangedEventArgs e) => {
				// Both views count as authenticated only for LoggedIn; every other state counts as
				// not authenticated.
				m_settings.GPSAuthenticated = e.State == GPSState.LoggedIn;
				m_main.GPSAuthenticated = e.State == GPSState.LoggedIn;
			}; 

			GLEvents.FirstTimeLaunched += (object sender, System.EventArgs e) => {
				m_cutscene.PlayCutscene(1, false);
			}; 

			GLEvents.CrystalsPopped += (object sender, CrystalsPoppedEventArgs e) =>
			{
				m_main.PopCrystals(e.Amount);
			};

			GLEvents.RewardedVideoStateChanged += (object sender, RewardedVideoStateChangedEventArgs e) => {
				m_popupNoCrystal.RewardedAvailable = e.Ready;
				m_shop.RewardedAvailable = e.Ready;
			}; 

			GLEvents.ConfigReceived += (object sender, ConfigReceivedEventArgs e) => 
			{
				m_shop.Promo = e.Promo;
				m_main.Promo = e.Promo;
			}; 

			// Each mute change updates both the settings toggle and the matching HUD control,
			// keeping the two in step.
			GDEvents.OnMusicMuteChanged += (isMuted) =>
			{
				m_settings.ToggleMusic(isMuted);
				m_music.Muted = isMuted;
			};

			GDEvents.OnSoundMuteChanged += (isMuted) =>
			{
				m_settings.ToggleSound(isMuted);
				m_sounds.Muted = isMuted;
			};

			GDEvents.OnUseAcceleroChanged += (useAccelero) =>
			{
				m_settings.ToggleUseAccelero(useAccelero);
			};

			GDEvents.RemoteDataLoaded += (object sender, System.EventArgs arg) =>
			{
				GVNavigationManager.ClosePopup(Popup.Loading);
			};

			GDEvents.RemoteDataSaved += (object sender, System.EventArgs arg) =>
			{
				GVNavigationManager.ClosePopup(Popup.Loading);
			};

			GDEvents.DataLoaded += (object sender, System.EventArgs arg) =>
			{
				GVNavigationManager.Instance.DataLoaded();
			};

			GDEvents.RemoteDataLoading += (object sender, System.EventArgs arg) =>
			{
			};

			GDEvents.GPSConfirmReplaceData += (object sender, System.EventArgs arg) =>
			{
				m_main.ShowConfirmGPS();
			};

			// Closes Loading first, then reuses the store error handler with code 0 to show the
			// connection-failed popup.
			GDEvents.RemoteDataErrorOccured += (object sender, System.EventArgs arg) =>
			{
				GVNavigationManager.ClosePopup(Popup.Loading);
				OnUnexpectedStoreError(0);
			};
        }

		/// <summary>
		/// Handles the on market purchase started event.
		/// </summary>
		/// <param name="item">Item.</param>
		private void OnMarketPurchaseStarted(PurchasableVirtualItem item)
		{
			// Loading stays open from purchase start until OnMarketPurchase or
			// OnMarketPurchaseCancelled closes it.
			GVNavigationManager.OpenPopup(Popup.Loading);
		}

		/// <summary>
		/// Handles the on market purchase cancelled event.
		/// </summary>
		/// <param name="item">Item.</param>
		private void OnMarketPurchaseCancelled(PurchasableVirtualItem item)
		{
			GVNavigationManager.ClosePopup(Popup.Loading);
		}

		/// <summary>
		/// Handles the on market purchase.
		/// </summary>
		/// <param name="item">Item.</param>
		/// <param name="payload">Payload.</param>
		/// <param name="extra">Extra.</param>
		private void OnMarketPurchase(PurchasableVirtualItem item, string payload, Dictionary<string, string> extra)
		{
			GVNavigationManager.ClosePopup(Popup.Loading);
		}

		/// <summary>
		/// Handles the on unexpected store error.
		/// </summary>
		/// <param name="errorCode">Error code.</param>
		private void OnUnexpectedStoreError(int errorCode)
		{
			// The error code is not read, so every store error shows the same message.
			GVPopupError errorPopup = (GVPopupError)GVNavigationManager.OpenPopup(Popup.Error);
			errorPopup.ErrorKey = ERROR_KEY;
		}
		
		/// <summary>
		/// Raises the market item purchased event.
		/// </summary>
		/// <param name="item">Item ID</param>
		/// <param name="realPrice">Actual cost in currency</param>
		/// <param name="currency">Currency</param>
		private void OnMarketItemPurchased(string item, decimal realPrice, string currency)
		{
			this.m_shop.OnItemPurchased(item);
			
			// Only the premium pack changes the ants: it turns on the star on both the menu ant
			// and the guide ant.
			if (item == "pack.premium")
			{
				this._ant.HasPremium = true;
				this._tutoAnt.HasPremium = true;
			}
		}
		
		/// <summary>
		/// Raises the virtual item purchased event.
		/// </summary>
		/// <param name="item">Item ID</param>
		/// <param name="priceInCrystals">Actual cost in crystals</param>
		private void OnVirtualItemPurchased(string item, int priceInCrystals)
		{
			this.m_shop.OnItemBought(item);
			
			// Every world 1 pack calls LevelBonusPackBought(1). World 2 packs break with no action
			// beyond the shop update above.
			switch (item)
			{
			case "levelbonus.w1.pack1":
			case "levelbonus.w1.pack2":
			case "levelbonus.w1.pack3":
				this.m_levelSelection.LevelBonusPackBought(1);
				break;
			case "levelbonus.w2.pack1":
			case "levelbonus.w2.pack2":
			case "levelbonus.w2.pack3":
				break;
			}
		}
		
		private void OnGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
		{
			// The handler also reacts when the balance of levelbonus.w1.pack3 becomes exactly 1,
			// calling LevelBonusPackBought(1). Any other good or balance does nothing.
			if (good.ItemId == "levelbonus.w1.pack3")
				if (balance == 1)
					this.m_levelSelection.LevelBonusPackBought(1);
		}
		
		/// <summary>
		/// Raises the buy level bonus pack event.
		/// </summary>
		/// <param name="levelBonusPack">Level bonus pack.</param>
		private void OnBuyLevelBonusPack(string levelBonusPack)
		{
			GLStore.MenuInstance.BuyItem(levelBonusPack);
		}
		
		/// <summary>
		/// Raises the store initialized event.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="args">Arguments.</param>
		private void OnStoreInitialized(object sender, LocalStoreInitializedEventArgs args)
		{
			this.m_shop.LocalStoreInitialized = true;
			this.m_shop.HasPremium = args.HasPremium;
			this.m_shop.FreeActionsDone = args.FreeActionsDone;
			
			this._ant.HasPremium = args.HasPremium;
			this._tutoAnt.HasPremium = args.HasPremium;
			// The shop's goods are initialized last, after its premium flag and free actions are
			// set.
			this.m_shop.InizializeGoods();
		}
		
		#endregion
	}
}

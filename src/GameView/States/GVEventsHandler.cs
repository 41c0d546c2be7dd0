/*
 * Bridges the game-logic layer and the in-game HUD in both directions. VGetReferences finds the
 * logic events object, which is also cast to the command interface, plus the HUD checker, panels,
 * powerups and audio. VSubscribeToInternal wires HUD buttons and panel actions to logic commands,
 * and VSubscribeToExternal wires logic events back to HUD, FX and audio updates. Both subscription
 * methods dereference the fields set in VGetReferences. The last level state received is stored,
 * and it drives both the per-state dispatcher and the Escape-key handling run each update, while
 * reload, next and quit show a transition and send their command 0.4 seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

using Lib.Utils;
using Lib.Utils.Timer;
using Lib.GameEngine.States;

using Zalriro.GameView.HUD;
using Zalriro.GameView.HUD.Controls;
using Zalriro.GameView.HUD.FX;
using Zalriro.GameView.HUD.Powerups;

using Zalriro.GameView.Audio;

using Zalriro.GameLogic;
using Zalriro.GameLogic.Interfaces;
using Zalriro.GameLogic.States;

namespace Zalriro.GameView.States
{
	public class GVEventsHandler : EventsHandler
	{
		// Logic events Handler
		IGLEvents GLEvents;
		/// <summary>
		/// Same object as GLEvents, cast with `as`, so it is null if that object does not also
		/// implement IGLCommands, and every command call below would then fail.
		/// </summary>
		IGLCommands GLCommands;
		
		// HUD state checker
		GVHUDChecker m_HUDChecker;
		
		// Components references
		IGVControls m_controls;
		GVDiggingBar m_diggingBar;
		IGVMotor m_motor;
		GVPlayerControls m_playerControls;
		GVPanelStart m_panelStart;
		GVPanelPremiumAd m_panelAd;
		GVPanelPause m_panelPause;
		GVPanelLose m_panelLose;
		GVPanelWin m_panelWin;		
		GVFX m_fx;
		
		GVHourglass m_hourglass;
		GVPheromon m_pheromon;
		GVToolbox m_toolbox;
		GVAudioManager m_audio;
		GVPreviewBar m_preview;
		GVPowerupStar m_star;
		GVBoard m_board;
		
		GVCrystalsCounter[] m_counters;		// There are several counters
		
		/// <summary>
		/// Written only by LevelStateChangedDispatcher. Until the first state change arrives it
		/// holds the enum's default value.
		/// </summary>
		LevelState _currentLevelState;
		
		public GVEventsHandler()
		{
			
		}
		
		internal override void VAwake ()
		{
			base.VAwake ();
			
		}
		
		protected override void VGetReferences ()
		{
			// The logic handler is found scene-wide, while most HUD parts below are found by child
			// path under this object.
			GLEvents = GameObjectUtils.FindObjectOfType<GLEventsHandler>();
			GLCommands = GLEvents as IGLCommands;
			
			m_HUDChecker = GameObjectUtils.GetComponent<GVHUDChecker> (gameObject);
			
			m_panelStart = GameObject.FindObjectOfType<GVPanelStart>();
			m_panelAd = GameObject.FindObjectOfType<GVPanelPremiumAd> ();
			m_panelPause = GameObject.FindObjectOfType<GVPanelPause>();
			m_panelLose = GameObject.FindObjectOfType<GVPanelLose>();
			m_panelWin = GameObject.FindObjectOfType<GVPanelWin>();
			m_star = GameObject.FindObjectOfType<GVPowerupStar>();
			m_board = GameObject.FindObjectOfType<GVBoard>();
			
			// transform.Find returns null for a missing path, so renaming any child in the
			// hierarchy makes the chained GetComponent throw during setup.
			m_fx = transform.Find("UI Ingame/FX").GetComponent<GVFX>();
			
			m_hourglass = transform.Find("Powerups/Hourglass").GetComponent<GVHourglass>();
			m_diggingBar = transform.Find("UI Ingame/Top/Digging bar").GetComponent<GVDiggingBar>();
			// The field is typed by interface, but the concrete GVControls component is what gets
			// fetched.
			m_controls = transform.Find("UI Ingame/Top/Controls").GetComponent<GVControls>();
			m_motor = transform.Find("UI Ingame/Bottom/Motor").GetComponent<GVMotor>();
			m_playerControls = transform.Find("UI Ingame/Bottom/Controls").GetComponent<GVPlayerControls>();
			m_pheromon = transform.Find("Powerups/Pheromon").GetComponent<GVPheromon>();
			m_toolbox = transform.Find("Powerups/Toolbox").GetComponent<GVToolbox>();
			m_audio = transform.Find("Audio").GetComponent<GVAudioManager>();
			m_preview = GameObjectUtils.GetComponent<GVPreviewBar>(transform.Find("UI Ingame/Left/Preview bar").gameObject);
			
			// Every crystal counter in the scene is collected, including the one GVHUDChecker
			// shows and hides, so balance, spend and blop updates reach all of them.
			m_counters = GameObjectUtils.FindObjectsOfType<GVCrystalsCounter>();
		}
		
		protected override void VSubscribeToInternal ()
		{
			m_panelStart.OnStartAction += StartLevel;
			
			m_panelWin.OnReloadAction += ReloadLevel;
			m_panelWin.OnNextAction += NextLevel;
			m_panelWin.OnQuitAction += QuitLevel;
			// The win and lose panels pass different flag patterns to FBConnect: win uses (true,
			// false, false) and lose uses (false, true, false).
			m_panelWin.OnFBConnectAction += delegate
			{
				GLCommands.FBConnect(true, false, false);
			};
			m_panelWin.OnFBShareAction += delegate
			{
				GLCommands.FBShareScore();
			};
			
			m_panelPause.OnReloadAction +=  ReloadLevel;
			m_panelPause.OnQuitAction += QuitLevel;
			m_panelPause.OnResumeAction += ResumeLevel;
			
			m_panelLose.OnQuitAction += QuitLevel;
			m_panelLose.OnReloadAction += ReloadLevel;
			m_panelLose.OnFBConnectAction += delegate
			{
				GLCommands.FBConnect (false, true, false);
			};
			
			m_panelAd.BuyPremium += delegate
			{
				GLCommands.BuyPremium ();
			};
			m_panelAd.ShowAd += delegate
			{
				GLCommands.ShowAdvertisement ();	
			};
			
			m_controls.OnPauseAction += PauseLevel;
			m_controls.OnReloadAction += ReloadLevel;
			
			// Opening the pheromon or toolbox panel hides the HUD in PowerupConsummedDispatcher,
			// so closing either one must show it again here.
			m_pheromon.OnPanelClosed += delegate
			{
				m_HUDChecker.ShowHUD();	
			};
			m_toolbox.OnPanelClosed += delegate
			{
				m_HUDChecker.ShowHUD();	
			};
			
			// The board passes its powerup index straight through, while the refill and freecam
			// buttons below pass fixed constants to the same command.
			m_board.OnPowerupAction += GLCommands.BuyPowerup;
			m_diggingBar.OnRefillAction += delegate
			{
				GLCommands.BuyPowerup (GLConstants.BONUS_REFILLBAR);
			};
			m_panelStart.OnFreecamAction += delegate
			{
				GLCommands.BuyPowerup (GLConstants.BONUS_FREECAM);	
			};
			m_panelStart.BackAction += delegate
			{
				QuitLevel();	
			};
			
			// The drag ratio goes directly to the camera's preview target. Showing the bar resets
			// the ratio to 1 before switching to preview, and hiding it starts the level.
			m_preview.OnDrag += delegate(float ratio)
			{
				GLCamera.instance.PreviewTargetRatio = ratio;
			};
			m_preview.OnRelease += delegate
			{
				GLCamera.instance.EndPreview ();	
			};
			m_preview.ShowPreviewBar += delegate
			{
				GLCamera.instance.PreviewTargetRatio = 1f;
				GLCamera.instance.SwitchToPreview();
			};
			m_preview.HidePreviewBar += delegate
			{
				GLCommands.StartLevel();	
			};
			
			m_motor.OnButtonClickAction += delegate
			{
				GLCommands.ToggleHeroMotor();
			};
			m_playerControls.ChangeDirectionAction += delegate(object s, ChangeDirectionActionEventArgs e)
			{
				GLCommands.ChangePlayerDirection(e.Direction);
			};
			
			// The tutorial control is optional. Choosing buttons also forces the on-screen
			// controls to be displayable and refreshes the HUD, while choosing the accelerometer
			// only sets the mode.
			GVTutorialControl tutoControl = GameObject.FindObjectOfType<GVTutorialControl>();
			if (tutoControl != null)
			{
				tutoControl.AccelerometerSelected += delegate
				{
					GLCommands.SetDirectionMode (DirectionMode.Accelerometer);
				};
				tutoControl.ButtonsSelected += delegate
				{
					m_HUDChecker.m_displayControls = true;
					GLCommands.SetDirectionMode (DirectionMode.Buttons);
					m_HUDChecker.ShowHUD();
				};
			}
		}
		
		/*
		 * Whenever the LogicState dispatched an event, we should react.
		 */	
		protected override void VSubscribeToExternal ()
		{	
			// Level state changes go through one dispatcher, which records the state and toggles
			// panels.
			GLEvents.OnLevelStateChanged += LevelStateChangedDispatcher;
			
			GLEvents.AdvertisementEnded += delegate
			{
				m_panelAd.Hide();	
			};
			
			GLEvents.OnGameDataChanged += GameDataChangedDispatcher;
			
			// Premium status from the store is pushed to both result panels before the ad panel's
			// goods are initialized.
			GLEvents.LocalStoreInitialized += delegate(object sender, LocalStoreInitializedEventArgs e) {
				m_panelLose.HasPremium = e.HasPremium;
				m_panelWin.HasPremium = e.HasPremium;
				m_panelAd.InizializeGoods ();
			};
			
			GLEvents.OnInsufficientFunds += delegate()
			{
				foreach(GVCrystalsCounter counter in m_counters)
				{
					counter.Blop();
				}
			};
			// Each counter deducts the crystal price of the purchased item.
			GLEvents.OnVirtualItemPurchased += delegate (string itemId, int priceInCrystals)
			{
				foreach(GVCrystalsCounter counter in m_counters)
				{
					counter.Spend(priceInCrystals);
				}
			};
			GLEvents.OnMarketItemPurchased += delegate (string item, decimal price, string currency)
			{
				// Only the "pack.premium" item has a view effect; inside the branch premium is
				// always true, so this unlocks premium on the panels and hides the ad.
				bool premium = (item == "pack.premium");
				if (premium)
				{
					m_panelLose.HasPremium = premium;
					m_panelWin.HasPremium = premium;
					m_panelAd.Hide();
				}
				
			};
			
			GLEvents.OnItemEquipped += EquippedCustomItemsDispatcher;
			
			// The counters receive the absolute balance, while the win panel also gets the added
			// amount.
			GLEvents.OnCurrencyAmountChanged += delegate(int balance, int amountAdded)
			{
				m_panelWin.ChangeCrystalsBalance (balance, amountAdded);
				foreach(GVCrystalsCounter counter in m_counters)
				{
					counter.Balance = balance;
				}
				
			};
			GLEvents.OnItemPriceChanged += ItemPriceChangedDispatcher;
			
			GLEvents.OnPlayerHit += delegate()
			{
				m_fx.ShowWarning();
			};
			// Only DEAD triggers the explosion effect, but the motor widget is told about every
			// state.
			GLEvents.OnPlayerStateChanged += delegate (HeroState state)
			{
				switch(state)
				{
					case HeroState.DEAD:
					m_fx.ShowExplosion();
					break;
				}
				m_motor.OnPlayerStateChanged(state);
			};
			
			GLEvents.OnPowerupEnded += BonusEndedDispatcher;
			// The method group is bound to the board instance found at subscription time.
			GLEvents.OnPowerupCooldown += m_board.UpdateCooldown;
			
			GLEvents.OnLarvaCollected += delegate(int amount, bool reached)
			{
				m_controls.CollectedLarvas = amount;
				m_audio.PlaySound (GVAudioManager.SOUND_EAT, true);
			};
			
			GLEvents.OnPowerupConsumed += PowerupConsummedDispatcher;
			
			GLEvents.OnHelpBoxCollected += HelpBoxCollectedDispatcher;
			
			GLEvents.OnTotalLarvaChanged += delegate(int amount)
			{
				m_panelWin.TotalLarvas = amount;
				m_controls.TotalLarvas = amount;
			};
			
			// The x and y coordinates are ignored. The gauge level feeds both the bar and the HUD
			// checker, which starts the digging tutorial when the level falls to zero.
			GLEvents.OnFingerDig += delegate(float x, float y, float jaugeLevel)
			{
				m_HUDChecker.JaugeLevel = jaugeLevel;
				m_diggingBar.Level = jaugeLevel;
			};
			GLEvents.OnFingerDigFailed += delegate()
			{
				m_diggingBar.Blop();
			};
			
			GLEvents.OnFacebookLoading += delegate()
			{
				m_panelWin.FBLoad();
				m_panelLose.FBLoad();
			};
			GLEvents.OnFacebookRanked += delegate(List<GLFacebookProfile> serverRanking, GLFacebookProfile myProfile, Dictionary<long, GLFacebookProfile> friendsPlaying)
			{
				
				m_panelWin.SetFBRanks (serverRanking, myProfile, friendsPlaying);
			};
			GLEvents.OnFacebookError += delegate (int errorType, string message)
			{
				m_panelWin.SetFBError (errorType, message);
				m_panelLose.SetFBError (errorType, message);
			};
			GLEvents.OnFacebookRandomAchiever += delegate (long id, string achieverName)
			{
				m_panelLose.SetAchiever (id, achieverName);
			};

			GLEvents.OnMusicMuteChanged += delegate(bool isMuted) {
				m_audio.MusicMuted = isMuted;
			};
			GLEvents.OnSoundMuteChanged += delegate(bool isMuted) {
				m_audio.SoundsMuted = isMuted;
			};
			GLEvents.OnUseAcceleroChanged += delegate(bool useAccelero) {
				m_HUDChecker._useAccelerometer = useAccelero;
			};
			
			GLEvents.ConfigReceived += delegate(object sender, ConfigReceivedEventArgs e) {
				m_panelAd.Promo = e.Promo;
			};

		}
		
		internal override void VUpdate ()
		{
			base.VUpdate ();
			// Escape is polled every frame after the base update.
			HandleBackButton();
		}
		
		private void HandleBackButton()
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Outside play, Escape quits; during play it pauses; while paused it resumes.
				// Advertisement, Reloaded and EditMode ignore it.
				switch (_currentLevelState)
				{
					case LevelState.Initialized:
					case LevelState.Won:
					case LevelState.Lost:
					QuitLevel();
					break;
					case LevelState.Started:
					case LevelState.Resumed:
					PauseLevel();
					break;
					case LevelState.Paused:
					ResumeLevel();
					break;
				}
			}
		}
		
		private void EquippedCustomItemsDispatcher(string itemId, string spriteIG, string spriteMenu, string categoryName, bool log)
		{
			m_panelLose.EquipItem (spriteMenu, categoryName);
			m_panelWin.EquipItem (spriteMenu, categoryName);
		}
		
		private void GameDataChangedDispatcher()
		{
			// The level id is a string. For example, level "105" gives the key "level.title.105"
			// for all four panels, and the same id goes to the audio manager.
			m_HUDChecker.InitState(GLCommands.GetCurrentLevel());
			
			string levelKey = "level.title." + GLCommands.GetCurrentLevel();
			m_panelStart.LevelKey = levelKey;
			m_panelPause.LevelKey = levelKey;
			m_panelLose.LevelKey = levelKey;
			m_panelWin.LevelKey = levelKey;
			
			m_audio.CurrentWorld = GLCommands.GetCurrentWorld();
			m_audio.CurrentLevel = GLCommands.GetCurrentLevel();
			
		}
		
		private void LevelStateChangedDispatcher(LevelState state)
		{
			// The state is stored before switching so that the delayed Lost callback and
			// HandleBackButton can compare against the latest state.
			_currentLevelState = state;
			
			switch (state)
			{
				case LevelState.Initialized:
					m_panelLose.Hide ();
					m_panelWin.Hide ();
					
					m_fx.HideTransition();
					m_fx.ShowShadow();
					
					m_panelStart.Show ();
					m_HUDChecker.HideHUD();
					break;
					
				case LevelState.Advertisement:
					m_panelAd.Show();
					break;
					
				case LevelState.Started:
					m_panelStart.Hide ();
					m_fx.HideShadow();
					m_HUDChecker.ShowHUD();
					break;
				
				case LevelState.Reloaded:
					CenterCamera();
					m_controls.CollectedLarvas = 0;
					m_toolbox.Close();
					m_HUDChecker.Reset();
					m_panelWin.LevelReloaded();
					break;
				
				case LevelState.Resumed:
					m_panelPause.Hide ();
					m_fx.HideShadow();
					m_HUDChecker.ShowHUD();
					break;
				
				case LevelState.Paused:
					m_panelPause.Show ();
					m_fx.ShowShadow();
					m_HUDChecker.HideHUD();
					break;
					
				case LevelState.Lost:
					// The lose panel appears one second later, and only if the state is still
					// Lost, so a reload or quit within that second suppresses it. The HUD is
					// hidden at once.
					TimeUtils.instance.Delay(1f,delegate
					{
						if (_currentLevelState == LevelState.Lost)
						{
							m_fx.ShowShadow();
							m_panelLose.Show ();
						}
					});
					m_HUDChecker.HideHUD();
					break;
					
				case LevelState.Won:
					// This moves this object to x = 100. Reloaded moves it back to x = 0 through
					// CenterCamera.
					SlideCameraToLeft();
					m_panelWin.Show ();
					m_HUDChecker.HideHUD();
					break;
					
				case LevelState.EditMode:
					// The groups are hidden by scaling them to zero. Nothing in this class
					// restores their scale.
					transform.Find("Powerups").transform.localScale = Vector3.zero;
					transform.Find("UI Ingame/Bottom").transform.localScale = Vector3.zero;
					transform.Find("UI Ingame/Top").transform.localScale = Vector3.zero;
					transform.Find("UI Ingame/FX").transform.localScale = Vector3.zero;
					break;
			}
			
			// The state is published through a static on GVStateHandler after the view has
			// reacted.
			GVStateHandler.CurrentState = state;
		}
			
		private void PowerupConsummedDispatcher(int index, bool hasCooldown, bool reset)
		{
			m_HUDChecker.HandlePowerupTutorial(index);
			m_audio.OnPowerupBoxCollected();
			// Indices no greater than BONUS_PEREMOMON get a board slot activated. Every index
			// still goes through the switch for its own widget.
			if (index <= GLConstants.BONUS_PEREMOMON)
				m_board.ActivatePowerup(index, hasCooldown);
			switch (index)
			{
				case GLConstants.BONUS_SABLIER:
					m_hourglass.Open ();
				break;
				case GLConstants.BONUS_DIGGINGINFINITE:
					m_diggingBar.InfiniteMode = true;
				break;
				case GLConstants.BONUS_REFILLBAR:
					m_diggingBar.Refill();
				break;
				case GLConstants.BONUS_PEREMOMON:
					m_HUDChecker.HideHUD();
					m_pheromon.Open ();
				break;
				case GLConstants.BONUS_TOOLBOX:
					m_HUDChecker.HideHUD();
					m_toolbox.Open ();
				break;
				case GLConstants.BONUS_FREECAM:
					m_panelStart.Hide();
					m_fx.HideShadow();
					m_preview.Show();
				break;
			}
			// When reset is true the popup is skipped, but the widgets are still updated.
			if (!reset)
			{
				m_star.ShowPopup(index);
			}
		}
		
		private void ItemPriceChangedDispatcher(string itemId, int price)
		{
			// Store item ids map either to a dedicated widget price or to a board slot by powerup
			// constant. Unknown ids are ignored.
			switch (itemId)
			{
				case "bonus.refillBar":
				m_diggingBar.Price = price;
				break;
				case "bonus.freecam":
				m_panelStart.PreviewPrice = price;
				break;
				case "bonus.freeze": m_board.SetPowerupPrice(GLConstants.BONUS_SABLIER, price); break;
				case "bonus.shield": m_board.SetPowerupPrice(GLConstants.BONUS_DIGGINGINFINITE, price); break;
				case "bonus.toolbox": m_board.SetPowerupPrice(GLConstants.BONUS_TOOLBOX, price); break;
				case "bonus.pheromon": m_board.SetPowerupPrice(GLConstants.BONUS_PEREMOMON, price); break;
			}	
		}
		
		private void BonusEndedDispatcher(int index)
		{
			// This mirrors the activation in PowerupConsummedDispatcher. The toolbox case does
			// nothing because its panel closes itself and restores the HUD through OnPanelClosed.
			if (index <= GLConstants.BONUS_PEREMOMON)
				m_board.DeactivatePowerup(index);
			switch (index)
			{
				case GLConstants.BONUS_SABLIER:
					m_hourglass.Close ();
				break;
				case GLConstants.BONUS_DIGGINGINFINITE:
					m_diggingBar.InfiniteMode = false;
				break;
				case GLConstants.BONUS_PEREMOMON:
					m_pheromon.Reset ();
				break;
				case GLConstants.BONUS_TOOLBOX:
				break;
			}
		}
		
		private void HelpBoxCollectedDispatcher(string message)
		{
			m_HUDChecker.HandleTutorial(message);
		}
		
		private void StartLevel()
		{
			GLCommands.StartLevel ();
		}
		
		private void PauseLevel()
		{
			// Pausing is ignored while the toolbox is open.
			if (!m_toolbox.IsOpen)
			{
				GLCommands.PauseLevel ();
			}
		}
		
		private void ResumeLevel()
		{
			GLCommands.ResumeLevel ();	
		}
		
		private void ReloadLevel()
		{
			// Logic is paused and the pause panel hidden first, so play stops during the
			// 0.4-second transition before the reload command runs.
			GLCommands.PauseLevel();
			m_panelPause.Hide();
			m_fx.ShowTransition();
			TimeUtils.instance.Delay(0.4f,delegate {
				GLCommands.ReloadLevel ();
			});
			
		}
		
		private void NextLevel()
		{
			m_fx.ShowTransition();
			TimeUtils.instance.Delay(0.4f,delegate {
				GLCommands.NextLevel();
			});
		}
		
		private void QuitLevel()
		{
			m_fx.ShowTransition();
			TimeUtils.instance.Delay(0.4f,delegate {
				GLCommands.QuitLevel();
			});
		}
		
		private void SlideCameraToLeft()
		{
			transform.position = new Vector3 (100f, transform.position.y, transform.position.z);	
		}
		
		private void CenterCamera()
		{
			transform.position = new Vector3 (0, transform.position.y, transform.position.z);	
		}
	}
}

/*
 * Settings popup that shows the current sound, music and tilt-control state and turns button
 * presses into events for other code to handle. Owners call ToggleSound, ToggleMusic and
 * ToggleUseAccelero to update labels and icons. The ACT_ handlers only raise events such as
 * OnToggleSoundAction and leave the actual change to subscribers. The Facebook button follows the
 * login state through GLFacebookManager events hooked in VAwake, plus a starting check in VStart.
 * Resetting the game goes through the shared confirm popup, and OnResetGameAction is raised only
 * after the player confirms.
 */
using UnityEngine;
using Zalriro.GameLogic;

namespace Zalriro.GameView.Menu
{
    public class GVPopupSettings : GVPopup
    {
        private const string KEY_SOUND_ON     = "menu.settings.sound.on";
        private const string KEY_SOUND_OFF    = "menu.settings.sound.off";
        private const string KEY_MUSIC_ON     = "menu.settings.music.on";
        private const string KEY_MUSIC_OFF    = "menu.settings.music.off";
        private const string KEY_ACCELERO_ON  = "menu.settings.accelero.on";
        private const string KEY_ACCELERO_OFF = "menu.settings.accelero.off";
        private const string KEY_GPS_SIGN_IN   = "menu.settings.googleplay.signin";
        private const string KEY_GPS_SIGN_OUT  = "menu.settings.googleplay.signout";

        public tk2dTextMeshLocalized _textGPS;
        public tk2dTextMeshLocalized _textSound;
        public tk2dTextMeshLocalized _textMusic;
        public tk2dTextMeshLocalized _textAccelero;

        public GameObject _iconSound;
        public GameObject _iconMusic;

        public GameObject _btnFacebook;
        public GameObject _GPSButton;
        public GameObject _SyncButton;

		private bool _GPSAuthenticated;

        /// <summary>
        /// Records whether Google Play Games is signed in, which ACT_GooglePlay reads to choose
        /// between connect and disconnect; any assignment also shows the sync button.
        /// </summary>
        public bool GPSAuthenticated {
            set {
                _GPSAuthenticated = value;
                _SyncButton.SetActive(true);
            }
        }

        // Events
        public event OnActionHandler OnResetGameAction;
        public event OnActionHandler OnToggleMusicAction;
        public event OnActionHandler OnToggleSoundAction;
        public event OnActionHandler OnToggleAcceleroControlAction;
        
        // GPS
        public event OnActionHandler OnGooglePlayConnect;
        public event OnActionHandler OnGooglePlayDisconnect;
        
        // SYNC
        public event OnActionHandler OnSyncGameAction;
        
        public delegate void OnActionHandler();
        public delegate void OnToggleMusicHandler(bool mute);
        
        internal override void VAwake()
        {
            base.VAwake();
            
            // Subscribed during Awake so the Facebook button appears on login and disappears on
            // disconnect without polling.
            GLFacebookManager.instance.OnFacebookLogged += (GLFacebookProfile a) => {
				_btnFacebook.SetActive(true);
			};

            GLFacebookManager.instance.OnFacebookDisconnected += () => {
				_btnFacebook.SetActive(false);
			};
        }
        
        internal override void VStart() 
        {
             // Sets the starting state: the button is hidden when not logged in, and the VAwake
             // handlers update it afterwards.
             if (!FB.IsLoggedIn) 
                _btnFacebook.gameObject.SetActive(false);
        }
        
        /* PUBLIC */
        public void ToggleSound(bool isMuted)
        {
            // The label and icon describe the current state: ToggleSound(true) selects the
            // sound-off key and hides the sound icon.
            _textSound.LocalizedKey = isMuted ? KEY_SOUND_OFF : KEY_SOUND_ON;
            _iconSound.SetActive(!isMuted);
        }

        public void ToggleMusic(bool isMuted)
        {
            _textMusic.LocalizedKey = isMuted ? KEY_MUSIC_OFF : KEY_MUSIC_ON;
            _iconMusic.SetActive(!isMuted);
        }

        public void ToggleUseAccelero(bool useAccelero)
        {
            // Only the label changes here; tilt control has no icon.
            _textAccelero.LocalizedKey = useAccelero ? KEY_ACCELERO_ON : KEY_ACCELERO_OFF;
        }

        /* PRIVATE */
        private void ClosePopup()
        {
            GVNavigationManager.ClosePopup(this.Popup);
        }

        /* ACTIONS */
        private void ACT_Close()
        {
            ClosePopup();
        }

        private void ACT_ToggleSound()
        {
            if (OnToggleSoundAction != null)
                OnToggleSoundAction();
        }

        private void ACT_ToggleMusic()
        {
            if (OnToggleMusicAction != null)
                OnToggleMusicAction();
        }

        private void ACT_ToggleAcceleroControl()
        {
            if (OnToggleAcceleroControlAction != null)
                OnToggleAcceleroControlAction();
        }

		private void ACT_ResetGame()
        {
            // The confirm popup is shared, so this handler is attached for each request and
            // removed again in OnConfirmAction.
            GVPopupConfirm popup = GVNavigationManager.OpenPopup(Popup.Confirm) as GVPopupConfirm;
            popup.LocalizedKey = "menu.confirmation.reset";
            popup.ConfirmAction += OnConfirmAction;
        }

        private void ACT_Conditions() {
            Application.OpenURL ("http://route.gamemaker.example/?location=gc"); 
        }

		private void ACT_Rate() {
			Application.OpenURL ("http://route.gamemaker.example/?location=antyzandstore");
            ClosePopup();
		}

        private void ACT_Credits()
        {
            GVNavigationManager.OpenPopup(Popup.Credits);
        }

        private void ACT_FacebookLogout()
        {
            GLFacebookManager.instance.Logout();
        }

        private void ACT_GooglePlay()
        {
			// When a connect subscriber is present, the stored _GPSAuthenticated flag decides
			// whether the press signs in or signs out.
			if (OnGooglePlayConnect != null) {
				if (!_GPSAuthenticated) {
					OnGooglePlayConnect ();
				} else {
					OnGooglePlayDisconnect ();
				}
			}
        }

        private void ACT_SyncICloud() 
        {
            if (OnSyncGameAction != null)
                OnSyncGameAction();
        }

        
        /// <summary>
        /// Detaches itself on every answer, confirm or cancel, so repeated reset requests do not
        /// stack handlers on the shared confirm popup; only Confirm raises OnResetGameAction.
        /// </summary>
        private void OnConfirmAction(object sender, ConfirmPopupActionEventArgs args)
        {
            GVPopupConfirm popup = GVNavigationManager.GetPopup(Popup.Confirm) as GVPopupConfirm;
            popup.ConfirmAction -= OnConfirmAction;
            if(args.ConfirmAction == ConfirmPopupAction.Confirm && OnResetGameAction != null)
                OnResetGameAction();
        }
    }
}

/*
 * Popup for saving or loading the game through cloud sync, reporting each choice through
 * SyncPopupAction so other code performs the save or load. Show must run first: it caches the
 * settings and confirm popups and attaches visibility handlers that bring up the shadow mask.
 * Loading goes through a confirmation step: this popup closes, its close opens the confirm popup,
 * and the answer becomes a Load or Close action. Save and Cancel report immediately and close.
 */
using System;
using UnityEngine;
using Zalriro.GameLogic;

namespace Zalriro.GameView.Menu
{
	public class GVPopupSynchronize : GVPopup
	{
        private GVPopupSettings popupSettings;
        private GVPopupConfirm popupConfirm;
        public GameObject _save;
        public GameObject _load;
        public GameObject _notInitialized;

        public event EventHandler<SyncPopupActionEventArgs> SyncPopupAction;
        /// <summary>
        /// Holds the confirm popup's answer between OnConfirmPopupAction and the confirm popup's
        /// next visibility change; null means no answer yet.
        /// </summary>
        private ConfirmPopupAction? confirmAction;

        public bool Initialized
        {
            set {
                // Save and load buttons show only once sync is ready; until then the
                // not-initialized message is shown, which is also the VAwake default.
                _save.SetActive(value);
                _load.SetActive(value);
                _notInitialized.SetActive(!value);
            }
        }
		
        internal override void VAwake()
        {
            base.VAwake();
			_save.SetActive(false);
			_load.SetActive(false);
            _notInitialized.SetActive(true);
        }

        internal override void VStart() 
        {
            base.VStart();
        }
        
        public override  void Show() 
        {
            confirmAction = null;
            popupSettings = (GVPopupSettings)GVNavigationManager.GetPopup(Popup.Settings);
            popupConfirm = (GVPopupConfirm)GVNavigationManager.GetPopup(Popup.Confirm);
            // Removing before adding keeps each handler attached once even when Show runs several
            // times.
            popupConfirm.VisibilityChanged -= OnPopupConfirmVisibilityChanged;
            popupConfirm.VisibilityChanged += OnPopupConfirmVisibilityChanged;
            popupSettings.VisibilityChanged -= OnSettingsVisibilityChanged;
            popupSettings.VisibilityChanged += OnSettingsVisibilityChanged;

            base.Show();
        }

        private void OnPopupConfirmVisibilityChanged(object sender, PopupVisibilityChangedEventArgs e)
        {
            // After a confirmed load, the shadow mask comes up on the confirm popup's next
            // visibility change, and the answer is cleared so this happens once.
            if (confirmAction.HasValue && confirmAction.Value == ConfirmPopupAction.Confirm) {
                GVNavigationManager.Instance.ShadowMask.Visible = true;
                confirmAction = null;
                popupConfirm.VisibilityChanged -= OnPopupConfirmVisibilityChanged;
            }
            // Hiding the confirm popup without a confirmed answer also detaches the handler until
            // the next Show.
            if (!e.Visible)
                popupConfirm.VisibilityChanged -= OnPopupConfirmVisibilityChanged;
        }

        private void OnSettingsVisibilityChanged(object sender, PopupVisibilityChangedEventArgs e)
        {
            // Runs on the first settings popup visibility change after Show, then detaches.
            GVNavigationManager.Instance.ShadowMask.Visible = true;
            popupSettings.VisibilityChanged -= OnSettingsVisibilityChanged;
        }
		
		private void ACT_Close() 
        {
            SyncPopupActionEventArgs actionArgs = new SyncPopupActionEventArgs(SyncAction.Close);
            OnSyncPopupAction(actionArgs);
	        GVNavigationManager.ClosePopup(this.Popup);
		}

		private void ACT_Load() 
        {
            // The confirm popup opens only after this popup's close changes its visibility.
            // popupConfirm is cached in Show, so Show must have run before this.
            this.VisibilityChanged += ShowConfirmationDialog;
            popupConfirm.ConfirmAction += OnConfirmPopupAction;
            GVNavigationManager.ClosePopup(this.Popup);
		}

		private void ACT_Save() 
        {
            SyncPopupActionEventArgs actionArgs = new SyncPopupActionEventArgs(SyncAction.Save);
            OnSyncPopupAction(actionArgs);
            GVNavigationManager.ClosePopup(this.Popup);
		}

        private void ACT_Cancel() 
        {
            SyncPopupActionEventArgs actionArgs = new SyncPopupActionEventArgs(SyncAction.Cancel);
            OnSyncPopupAction(actionArgs);
            GVNavigationManager.ClosePopup(this.Popup);
        }

        private void ACT_Instructions() 
        {
            Application.OpenURL("http://route.gamemaker.example/?location=antyzsyncinstructions");   
        }

        private void OnSyncPopupAction(SyncPopupActionEventArgs args)
        {
            if (SyncPopupAction != null)
                SyncPopupAction(this, args);
        }

        private void OnConfirmPopupAction(object sender, ConfirmPopupActionEventArgs e)
        {
            confirmAction = e.ConfirmAction;
            // Confirm becomes a Load action and Cancel becomes a Close action; the handler
            // detaches after any answer.
            if (e.ConfirmAction == ConfirmPopupAction.Cancel)
            {
                SyncPopupActionEventArgs actionArgs = new SyncPopupActionEventArgs(SyncAction.Close);
                OnSyncPopupAction(actionArgs);
            }
            else if (e.ConfirmAction == ConfirmPopupAction.Confirm)
            {
                SyncPopupActionEventArgs actionArgs = new SyncPopupActionEventArgs(SyncAction.Load);
                OnSyncPopupAction(actionArgs);
            }
            popupConfirm.ConfirmAction -= OnConfirmPopupAction;
        }

        private void ShowConfirmationDialog(object sender, PopupVisibilityChangedEventArgs e)
        {
            this.VisibilityChanged -= ShowConfirmationDialog;
            GVNavigationManager.OpenPopup(Popup.Confirm);
        }
        
        private void Disable() 
        {
        }
	}
}

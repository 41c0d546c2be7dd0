/*
 * A popup offering save, load or cancel, each reported as a SyncAction through
 * ConfirmGPSPopupAction. Showing it first closes the settings popup, and the real show happens
 * once that popup reports its visibility change. Load reports nothing directly: it opens the
 * confirm popup, and that popup's answer becomes Load or Close. Each handler unsubscribes itself
 * after it runs.
 */
using System;
using Zalriro.GameData;
using UnityEngine;
using Zalriro.GameData.Models;
using Lib.Utils;

namespace Zalriro.GameView.Menu
{
	public class GVPopupConfirmGPS: GVPopup
	{
		GVPopupSettings popupSettings;
		GVPopupConfirm popupConfirm;

		public event EventHandler<ConfirmGPSPopupActionEventArgs> ConfirmGPSPopupAction;


		public override void Show ()
		{
			popupSettings =   (GVPopupSettings) GVNavigationManager.GetPopup(Popup.Settings);
			popupConfirm  =   (GVPopupConfirm)  GVNavigationManager.GetPopup(Popup.Confirm);

			// This subscribes before closing because ClosePopup calls Hide, which raises
			// VisibilityChanged synchronously, so OnSettingsClosed runs inside this call.
			popupSettings.VisibilityChanged += OnSettingsClosed;
			GVNavigationManager.ClosePopup(Popup.Settings);
		}


		void OnConfirmClosed(object sender, PopupVisibilityChangedEventArgs e)
		{
			Debug.Log("OnConfirmClosed");

			popupConfirm.VisibilityChanged -= OnConfirmClosed;
		}


		void OnSettingsClosed(object sender, PopupVisibilityChangedEventArgs e)
		{
			// ClosePopup has just turned the mask off, and base.Show does not turn it back on, so
			// it is forced on here.
			GVNavigationManager.Instance.ShadowMask.Visible = true;

			popupSettings.VisibilityChanged -= OnSettingsClosed;
			base.Show();
		}


		private void ACT_Close()
		{
			var args = new ConfirmGPSPopupActionEventArgs (SyncAction.Close);
			OnConfirmGPSAction (args);

			GVNavigationManager.ClosePopup(Popup);
		}


		private void ACT_Load()
		{
			// Chargement des données depuis le serveur
			VisibilityChanged += ShowConfirmationDialog;
			// This is hooked before the close so the confirm popup's answer is caught;
			// OnConfirmPopupAction removes it again.
			popupConfirm.ConfirmAction += OnConfirmPopupAction;
			GVNavigationManager.ClosePopup(Popup);
		}


		private void ACT_Save()
		{
			// Sauvegarde des données vers le serveur
			GVNavigationManager.ClosePopup(Popup);

			var args = new ConfirmGPSPopupActionEventArgs (SyncAction.Save);
			OnConfirmGPSAction (args);
		}


		private void ACT_Cancel()
		{
			var args = new ConfirmGPSPopupActionEventArgs (SyncAction.Cancel);
			OnConfirmGPSAction (args);

			GVNavigationManager.ClosePopup(Popup);
		}


		/// <summary>
		/// Raises the confirm gps action event.
		/// </summary>
		/// <param name="args">Arguments.</param>
		private void OnConfirmGPSAction(ConfirmGPSPopupActionEventArgs args)
		{
			EventHandler<ConfirmGPSPopupActionEventArgs> handler = ConfirmGPSPopupAction;
			if(handler != null)
				handler(this, args);
		}


		private void OnConfirmPopupAction(object sender, ConfirmPopupActionEventArgs e)
		{
			if(e.ConfirmAction == ConfirmPopupAction.Close)
			{
				var args = new ConfirmGPSPopupActionEventArgs (SyncAction.Close);
				OnConfirmGPSAction (args);
			}
			else if(e.ConfirmAction == ConfirmPopupAction.Confirm)
			{
				var args = new ConfirmGPSPopupActionEventArgs (SyncAction.Load);
				OnConfirmGPSAction (args);
			}

			popupConfirm.ConfirmAction -= OnConfirmPopupAction;
		}


		private void ShowConfirmationDialog(object sender, PopupVisibilityChangedEventArgs e)
		{
			// The Hide inside ACT_Load's close triggered this handler, so it is removed first so
			// that later hides do not reopen the confirm dialog.
			VisibilityChanged -= ShowConfirmationDialog;

			popupConfirm = (GVPopupConfirm) GVNavigationManager.OpenPopup (Popup.Confirm);
			popupConfirm.VisibilityChanged += OnConfirmClosed;
		}
	}
}

/*
 * Shows a one-time choice between button and accelerometer controls. On activation it hides itself
 * if the DONE_101 preference exists; otherwise it pauses the Ingame layer. Each ACT_ handler
 * raises its event, plays the Exit animation, stores DONE_101 so later activations skip, and
 * resumes the same layer.
 */
using Lib.GameEngine.States;
using Zalriro.GameLogic;
using UnityEngine;
using System;

namespace Zalriro.GameView
{
	public class GVTutorialControl : PausableBehaviour
	{
		public Animator _animator;
		
		internal const string DONE_101 = "ca78c6e5ce2243e0486e2819eb1a0117";

		#region Events

		public event EventHandler ButtonsSelected;
		
		public event EventHandler AccelerometerSelected;
		#endregion

		private void OnActivation()
		{
			// GetInt returns the -1 default only when the key was never written, so any stored
			// value, such as the 1 set by the ACT_ methods, counts as done.
			if(PlayerPrefs.GetInt(DONE_101, -1) != -1)
			{
				gameObject.SetActive(false);
				return;
			}
			
			GLLevelStates.instance.PauseLayer(PauseLayers.GetLayerIndex("Ingame"));
		}

		private void OnButtonsSelected()
		{
			var handler = ButtonsSelected;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}
		
		private void OnAccelerometerSelected()
		{
			var handler = AccelerometerSelected;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		void ACT_Buttons()
		{
			this.OnButtonsSelected();
			this._animator.SetTrigger("Exit");
			PlayerPrefs.SetInt(DONE_101, 1);
			GLLevelStates.instance.VResumeLayer(PauseLayers.GetLayerIndex("Ingame"));
		}
		
		void ACT_Accelerometer()
		{
			this.OnAccelerometerSelected();
			this._animator.SetTrigger("Exit");
			PlayerPrefs.SetInt(DONE_101, 1);
			GLLevelStates.instance.VResumeLayer(PauseLayers.GetLayerIndex("Ingame"));
		}
	}
}

/*
 * Plays the full-screen transition animation through Animator triggers. It shows the mask when a
 * level is launched from the launch-level popup, and it fades out at start when returning from a
 * level.
 */
using UnityEngine;
using System;
using Lib.GameEngine.States;
using Zalriro.GameLogic;

namespace Zalriro.GameView.Menu
{
    public class GVTransition : GameBehaviour
    {
        private Animator _animator;
        
        // Animator Triggers
        private const string showMaskTrigger = "Level launched";
        private const string hideMaskTrigger = "Fade out";
        private const string GPSLoadedTrigger = "GPS Loaded";
        
        protected override void VGetReferences()
        {
            base.VGetReferences();
            _animator = GetComponent<Animator>();
        }
        
        internal override void VStart()
        {
            base.VStart();
            
            GVPopupLaunchLevel popup = GVNavigationManager.GetPopup(Popup.LaunchLevel) as GVPopupLaunchLevel;
            // Uses the same trigger as FadeIn, so launching a level runs the same mask animation.
            popup.LevelLaunched += (object s, EventArgs e) => {
                _animator.SetTrigger(showMaskTrigger);
            };
            
            // GLGlobalStates.instance.BackFromLevel is read once here, at start, to decide whether
            // to fade out.
            if(GLGlobalStates.instance.BackFromLevel)
            	FadeOut();
        }
        
        public void FadeIn()
        {
            _animator.SetTrigger(showMaskTrigger);
        }
        
        public void FadeOut()
        {
            _animator.SetTrigger(hideMaskTrigger);
        }
        
        public void GPSLoaded()
        {
            _animator.SetTrigger(GPSLoadedTrigger);
        }
    }
}

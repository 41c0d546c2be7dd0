/*
 * Clickable story item that opens the shared message popup with a title, description and sprite
 * derived from its _key, then raises ObjectClicked.
 */
using UnityEngine;
using System;
using Lib.GameEngine.States;

namespace Zalriro.GameView.Menu
{
    public class GVStoryObject : GameBehaviour
    {
        
        // Attributes
        public string _key;
        
        public tk2dSprite _sprite;
        
        // Events
        public event EventHandler ObjectClicked; 
        
        // Actions
        private void ACT_OpenDescription()
        {
            GVPopupMessage popup = GVNavigationManager.OpenPopup(Popup.Message) as GVPopupMessage;
            // Keys are built from _key, so a _key of lamp gives historicalItem.lamp.title and
            // historicalItem.lamp.description.
            popup.Title = String.Format ("historicalItem.{0}.title",_key);
            popup.Message  = String.Format ("historicalItem.{0}.description",_key);
            popup.Sprite = _sprite.CurrentSprite.name;
            OnObjectClicked();
        }
        
        // Events Raiser
        private void OnObjectClicked() 
        {
            // Copying the delegate to a local means the null check and the call use the same
            // delegate.
            EventHandler handler = ObjectClicked;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}

/*
 * Base for menu views: IGVPanel provides Show and Hide, and GVView records whether it is active
 * before calling the VShow or VHide hook that subclasses override.
 */
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameView.Menu
{
    public interface IGVPanel 
    {
        void Show();
        void Hide();
    }
    
    public abstract class GVView : GameBehaviour, IGVPanel 
    {
        // Attributes
        public View View;
        
        protected Animator _animator;
        protected bool _isActive;
        
        // Methods
        protected override void VGetReferences() 
        {
            base.VGetReferences();
            
            _animator = GetComponent<Animator>();
        }
        
        public void Show()
        {
            // Set before VShow so overrides already see the view as active.
            _isActive = true;
            VShow();
        }
        
        public void Hide()
        {
            _isActive = false;
            VHide();    
        }
        
        protected virtual void VShow() {}
        
        protected virtual void VHide() {}
    }
}

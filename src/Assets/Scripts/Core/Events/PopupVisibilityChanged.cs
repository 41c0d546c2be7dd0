/*
 * Event arguments reporting a popup's new visibility, set once through the constructor.
 */
using System;

namespace Zalriro.GameView.Menu
{
    public class PopupVisibilityChangedEventArgs : EventArgs
    {
        public bool Visible { get; private set; }

        public PopupVisibilityChangedEventArgs(bool visible)
        {
            this.Visible = visible;
        }
    }
}

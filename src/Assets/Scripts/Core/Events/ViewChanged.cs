/*
 * Event arguments for a view change, carrying the new View and the previous one, which is nullable
 * and so may be absent.
 */
using System;

namespace Zalriro.GameView.Menu
{
    public class ViewChangedEventArgs : EventArgs
    {
        public View View { get; private set; }

        public View? PreviousView { get; private set; }

        public ViewChangedEventArgs(View view, View? previousView)
        {
            this.View = view;
            this.PreviousView = previousView;
        }
    }
}

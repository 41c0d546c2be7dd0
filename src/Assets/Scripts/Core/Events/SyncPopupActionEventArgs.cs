/*
 * Event arguments carrying a SyncAction for a sync popup event.
 */
using System;

public class SyncPopupActionEventArgs : EventArgs
{
    public SyncAction action { get; private set; }

    public SyncPopupActionEventArgs (SyncAction action)
    {
        this.action = action;
    }
}

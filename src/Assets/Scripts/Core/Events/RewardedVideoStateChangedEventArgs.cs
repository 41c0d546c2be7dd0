/*
 * Event arguments reporting whether a rewarded video is ready now.
 */
using System;

public class RewardedVideoStateChangedEventArgs : EventArgs
{
    public bool Ready { get; private set; }

    public RewardedVideoStateChangedEventArgs(bool ready)
    {
        this.Ready = ready;
    }
}

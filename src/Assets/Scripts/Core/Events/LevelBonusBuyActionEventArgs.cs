/*
 * Event arguments carrying the levels-pack identifier for a level bonus purchase.
 */
using System;

public class LevelBonusBuyActionEventArgs : EventArgs
{
    public string LevelsPackId { get; private set; }

    public LevelBonusBuyActionEventArgs(string levelsPackId)
    {
        this.LevelsPackId = levelsPackId;
    }
}

/*
 * Event arguments for local store initialization, carrying the premium flag and the done free
 * actions; the given list is stored, not copied.
 */
using System;
using System.Collections.Generic;

namespace Zalriro.GameLogic
{
    public class LocalStoreInitializedEventArgs : EventArgs
    {
        public bool HasPremium { get; private set; }

        public IList<string> FreeActionsDone { get; private set; }

        public LocalStoreInitializedEventArgs(bool hasPremium, IList<string> freeActionsDone)
        {
            this.HasPremium = hasPremium;
            this.FreeActionsDone = freeActionsDone;
        }
    }
}

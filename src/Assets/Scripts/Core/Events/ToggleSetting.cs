/*
 * Event arguments naming, by integer identifier, the setting whose toggle was requested.
 */
using System;

namespace Zalriro.GameView.Menu
{
    public class ToggleSettingActionEventArgs : EventArgs
    {
        public int SettingId { get; private set; }

        public ToggleSettingActionEventArgs(int settingId)
        {
            this.SettingId = settingId;
        }
    }
}

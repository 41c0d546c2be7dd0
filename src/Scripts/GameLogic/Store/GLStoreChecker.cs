/*
 * Resets the six bonus prices to base values each time the store reports initialization. On level
 * 11 it makes the free camera bonus free a single time, guarded by a PlayerPrefs entry that is
 * overwritten after first use. The next level reload then puts the free camera price back to 30.
 */
using Lib.GameEngine.States;
using Soomla;
using Soomla.Store;
using UnityEngine;

namespace Zalriro.GameLogic
{
    public class GLStoreChecker : GameBehaviour
    {
        private bool _previewChanged;
        internal override void VAwake()
        {
            // The level number is read when the event fires, so GLLevelStates.instance must exist
            // by then.
            GLStore.InGameInstance.LocalStoreInitialized += (s, e) => DoCheck(GLLevelStates.instance.GameData.currentLevelData.number);
            GLLevelStates.instance.OnLevelStateChanged += (state) =>
            {
                if(state == LevelState.Reloaded)
                {
                    if (_previewChanged)
                    {
                        GLStore.InGameInstance.ChangeItemPrice("bonus.freecam", 30);
                        _previewChanged = false;
                    }
                    
                }

            };
        }
        private void DoCheck(int level)
        {
            // These are base prices in crystals. The refill bar's 50 matches the price
            // OnItemBoughtHandler restores after a free bar.
            GLStore.InGameInstance.ChangeItemPrice("bonus.refillBar", 50);
            GLStore.InGameInstance.ChangeItemPrice("bonus.freeze", 10);
            GLStore.InGameInstance.ChangeItemPrice("bonus.freecam", 30);
            GLStore.InGameInstance.ChangeItemPrice("bonus.shield", 45);
            GLStore.InGameInstance.ChangeItemPrice("bonus.toolbox", 60);
            GLStore.InGameInstance.ChangeItemPrice("bonus.pheromon", 60);
            switch (level)
            {
                case 11:
                    // An unset key returns the default, so this check holds until the key is
                    // overwritten below.
                    if (PlayerPrefs.GetString("86b14f889861f699dbc6776dcbc33b81","98dfe5641d9981f7e38e9e4d1b81913b") == "98dfe5641d9981f7e38e9e4d1b81913b")
                    {
                        SetFree("bonus.freecam");
                        _previewChanged = true;
                        PlayerPrefs.SetString("86b14f889861f699dbc6776dcbc33b81", "6583e1342e7171de626b7ce8de0a0d10");
                    }
                    break;
            }
        }

        private void SetFree(string itemId)
        {
            GLStore.InGameInstance.ChangeItemPrice(itemId,0);
        }

    }
}

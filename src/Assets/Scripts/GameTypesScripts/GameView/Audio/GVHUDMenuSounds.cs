/*
 * Plays menu and HUD sound effects in response to events from the main view, the navigation
 * manager, the inventory view, the tutorial ant, the store, and the tk2dUIItem buttons found at
 * start. Each sound id is an index into the AudioSource components on this GameObject, so id 5 is
 * the sixth AudioSource. PlaySound, StopSound and IsPlaying log a warning instead of throwing when
 * an id has no source. The Muted flag is checked by every PlaySound call and also starts or stops
 * the wind sound.
 */
using Zalriro.GameLogic;
using Zalriro.GameView.Menu;
using Zalriro.GameView.States;
using Lib.GameEngine.States;
using Lib.Utils.Timer;
using System;
using UnityEngine;

namespace Zalriro.GameView.Audio
{
    public class GVHUDMenuSounds : GameBehaviour
    {
        #region ATTRIBUTES

        /// <summary>
        /// These are indices into _audioSources. Ids 0 and 1 are not used by this class.
        /// </summary>
        private const int SOUND_EQUIP = 2;
        private const int SOUND_CRYSTALS = 3;
        private const int SOUND_PLAYER_FROZEN = 4;
        private const int SOUND_HUD_CLICK = 5;
        private const int SOUND_NOT_ENOUGH_CRYSTALS = 6;
        private const int SOUND_VIEW_INVENTORY = 7;
        private const int SOUND_SUCCESS = 8;
        private const int SOUND_SLIDER_SLIDE = 9;
        private const int SOUND_PICTURE = 10;
        private const int SOUND_WIND = 11;

        /// <summary>
        /// Filled by VGetReferences from GetComponents, so the order of the AudioSource components
        /// decides which clip each SOUND_ constant plays.
        /// </summary>
        private AudioSource[] _audioSources;

        private tk2dUIItem[] _buttons;

        /// <summary>
        /// PlaySound reads this flag when it runs, not when a delay is scheduled. A delayed sound
        /// that fires while muted therefore stays silent.
        /// </summary>
        private bool m_muted = false;

        #endregion ATTRIBUTES

        #region GETTERS/SETTERS

        public bool Muted
        {
            get
            {
                return this.m_muted;
            }
            set
            {
                // The flag is stored before Unmute is called because Unmute goes through
                // PlaySound, which would skip the wind if m_muted were still true.
                this.m_muted = value;

                if (value)
                    this.Mute();
                else
                    this.Unmute();
            }
        }

        #endregion GETTERS/SETTERS

        #region LIFE CYCLE METHODS

        protected override void VGetReferences()
        {
            this._audioSources = GetComponents<AudioSource>();
        }

        internal override void VAwake()
        {
            base.VAwake();

            FindObjectOfType<GVViewMain>().CrystalCollected += ((object s, EventArgs e) =>
            {
                this.PlaySound(SOUND_CRYSTALS);
            });

            FindObjectOfType<GVNavigationManager>().ViewChanged += ((object s, ViewChangedEventArgs e) =>
            {
                this.OnViewChanged(e.View, e.PreviousView);
            });

            FindObjectOfType<GVViewInventory>().CustomAction += OnCustomAction;

            FindObjectOfType<GVTutoAnt>().Appeared += this.OnTutoAntAppeared;
        }

        internal override void VStart()
        {
            GLStore.MenuInstance.OnVirtualItemPurchased += this.ItemPurchased;
            GLStore.MenuInstance.OnMarketItemPurchased += this.ItemBought;
            GLStore.MenuInstance.OnItemEquipped += this.OnItemEquipped;
            GLStore.MenuInstance.OnInsufficientFunds += this.OnInsufficientFunds;

            // Every tk2dUIItem in the scene at start gets the click sound, except objects named
            // exactly "Scroll".
            this._buttons = FindObjectsOfType<tk2dUIItem>();

            for (int i = 0; i < _buttons.Length; ++i)
            {
                if (!_buttons[i].name.Equals("Scroll"))
                    this._buttons[i].OnClickUIItem += ClickSound;
            }
        }

        #endregion LIFE CYCLE METHODS

        #region SONS

        private void ClickSound(tk2dUIItem item)
        {
            this.PlaySound(GVHUDMenuSounds.SOUND_HUD_CLICK);
        }

        private void OnViewChanged(View view, View? previousView)
        {
            // Any view change starts the wind unless it is already playing, so moving between
            // views does not restart it from the beginning. The LevelSelection case below stops it
            // again.
            if (!_audioSources[GVHUDMenuSounds.SOUND_WIND].isPlaying)
            this.PlaySound(GVHUDMenuSounds.SOUND_WIND);

            switch (view)
            {
                case View.Inventory:
                {
                    // The inventory sound plays 0.55 s after the view change.
                    TimerUtil.instance.CreateDelay(0.55f, delegate
                    {
                        this.PlaySound(GVHUDMenuSounds.SOUND_VIEW_INVENTORY);
                    });
                    break;
                }
                case View.Main:
                    // A null previousView means Main is the first view shown. The frozen sound
                    // therefore plays 2.2 s later only on that first entry, not when returning to
                    // Main.
                    if (!previousView.HasValue)
                    {
                        TimerUtil.instance.CreateDelay(2.2f, delegate
                        {
                            this.PlaySound(GVHUDMenuSounds.SOUND_PLAYER_FROZEN);
                        });
                    }
                    break;
                case View.LevelSelection:
                {
                    this.StopSound(GVHUDMenuSounds.SOUND_WIND);
                    break;
                }
                default:
                    break;
            }
        }

        /// <summary>
        /// Crystal purchases and market purchases both play the crystal and success sounds at once,
        /// since the two sounds use separate AudioSources.
        /// </summary>
        private void ItemPurchased(string item, int priceInCrystals)
        {
            this.PlaySound(GVHUDMenuSounds.SOUND_CRYSTALS);
            this.PlaySound(GVHUDMenuSounds.SOUND_SUCCESS);
        }
		
        private void ItemBought(string item, decimal price, string currency) 
		{
	            this.PlaySound(GVHUDMenuSounds.SOUND_CRYSTALS);
	            this.PlaySound(GVHUDMenuSounds.SOUND_SUCCESS);
        }

        private void OnItemEquipped(string item, string spriteIG, string spriteMenu, string category, bool log)
        {
            // Only logged equips of a non-empty item make a sound. Skipping while SOUND_EQUIP is
            // playing stops rapid equips from restarting the clip each time.
            if (log && !item.Equals("customItem.gaster.empty")
                && !item.Equals("customItem.head.empty")
                && !item.Equals("customItem.mesosoma.empty")
                && !IsPlaying(SOUND_EQUIP))
                this.PlaySound(GVHUDMenuSounds.SOUND_EQUIP);
        }

        /// <summary>
        /// Lorsque View >>> TutoAnt.
        /// </summary>
        private void OnTutoAntAppeared(object sender, EventArgs e)
        {
            this.PlaySound(GVHUDMenuSounds.SOUND_SUCCESS);
        }

        /// <summary>
        /// Lors de l'activation d'un custom action >>> Slider ou Button.
        /// </summary>
        private void OnCustomAction(int actionId)
        {
            // Actions make sound only while the inventory view is current. In any other view the
            // switch does nothing.
            switch (GVNavigationManager.Instance.CurrentView)
            {
                case View.Inventory:
                    {
                        if (actionId == (int)GVCustomAction.SLIDER_SCROLL)
                        {
                            this.PlaySound(GVHUDMenuSounds.SOUND_SLIDER_SLIDE);
                        }

                        if (actionId == (int)GVCustomAction.BUTTON_SELECT)
                        {
                            // The picture sound plays 2.7 s after the select button is used.
                            TimerUtil.instance.CreateDelay(2.7f, delegate
                            {
                                this.PlaySound(GVHUDMenuSounds.SOUND_PICTURE);
                            });
                        }

                        break;
                    }
            }
        }

        private void OnInsufficientFunds()
        {
            this.PlaySound(GVHUDMenuSounds.SOUND_NOT_ENOUGH_CRYSTALS);
        }

        private void PlaySound(int id)
        {
            // An id beyond the number of AudioSources raises IndexOutOfRangeException. It is
            // caught here, so a missing clip only logs a warning.
            try
            {
                if (!m_muted)
                    this._audioSources[id].Play();
            }
            catch (IndexOutOfRangeException)
            {
                Debug.LogWarning("(Play) Sound number " + id + " not found. Index out of range exception.");
            }
        }

        private void StopSound(int id)
        {
            try
            {
                this._audioSources[id].Stop();
            }
            catch (IndexOutOfRangeException)
            {
                Debug.LogWarning("(Stop) Sound number " + id + " not found. Index out of range exception.");
            }
        }

        /// <summary>
        /// Check if the sound is playing.
        /// </summary>
        private bool IsPlaying(int id)
        {
            // Returns false when the id has no AudioSource, so callers treat a missing clip as not
            // playing.
            bool flag = false;

            try
            {
                flag = this._audioSources[id].isPlaying;
            }
            catch (IndexOutOfRangeException)
            {
                Debug.LogWarning("(IsPlaying) Sound number " + id + " not found. Index out of range exception.");
            }

            return flag;
        }

        private void Unmute()
        {
            this.PlaySound(GVHUDMenuSounds.SOUND_WIND);
        }

        private void Mute()
        {
            // Only the wind source is stopped. Effects that are already playing finish normally.
            this.StopSound(GVHUDMenuSounds.SOUND_WIND);
        }

        #endregion SONS
    }
}

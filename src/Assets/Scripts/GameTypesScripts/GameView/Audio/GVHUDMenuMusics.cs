/*
 * Switches between menu music and level-selection music as the navigation view changes. It uses
 * two AudioSource components on the same object: index 0 for the main menu and index 1 for level
 * selection. Muting sets both volumes to zero while they keep playing, and unmuting restores the
 * volumes read in VAwake. The file also declares an event argument type that holds a direction.
 */
using Zalriro.GameView.Menu;
using Lib.GameEngine.States;
using System;
using UnityEngine;

/// <summary>
/// Event data carrying one integer direction, set only through the constructor.
/// </summary>
public class ChangeDirectionActionEventArgs : EventArgs
{
    public ChangeDirectionActionEventArgs(int direction) 
    {
        this.Direction = direction;
    }

    public int Direction { get; private set; }
}

namespace Zalriro.GameView.Audio
{
    public class GVHUDMenuMusics : GameBehaviour
    {
        #region ATTRIBUTES

        private bool m_muted;

        /// <summary>
        /// Volumes read from the sources in VAwake and restored by Unmute; they are zero until
        /// then.
        /// </summary>
        private float m_volumeMenu = 0.0f;

        private float m_volumeLevels = 0.0f;

        private AudioSource[] music;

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
                // Mute or Unmute runs on every assignment, even when the value has not changed.
                if (value)
                    this.Mute();
                else
                    this.Unmute();

                this.m_muted = value;
            }
        }

        #endregion GETTERS/SETTERS

        #region LIFE CYCLE METHODS

        protected override void VGetReferences()
        {
            music = GetComponents<AudioSource>();
        }

        internal override void VAwake()
        {
            base.VAwake();

            // Needs at least two AudioSource components gathered in VGetReferences.
            this.m_volumeMenu = music[0].volume;
            this.m_volumeLevels = music[1].volume;
            GVNavigationManager.Instance.ViewChanged += ((object sender, ViewChangedEventArgs e) =>
            {
                // Other views leave the playing track untouched, and a view whose track is already
                // playing does not restart it.
                switch (e.View)
                {
                    case View.LevelSelection:
                        if (!music[1].isPlaying)
                        {
                            this.PlayLevelSelectionMusic();
                        }
                        break;
                    case View.Main:
                        if (!music[0].isPlaying)
                        {
                            this.PlayMenuMusic();
                        }
                        break;
                }
            });
        }

        #endregion LIFE CYCLE METHODS

        #region MUSICS

        private void Mute() 
        {
            music[0].volume = 0.0f;
            music[1].volume = 0.0f;
        }

        private void Unmute() 
        {
            music[0].volume = this.m_volumeMenu;
            music[1].volume = this.m_volumeLevels;
        }

        private void PlayMenuMusic()
        {
            // Stops the other track first so only one plays at a time.
            this.music[1].Stop();
            this.music[0].Play();
        }

        private void PlayLevelSelectionMusic()
        {
            this.music[0].Stop();
            this.music[1].Play();
        }

        #endregion MUSICS
    }
}

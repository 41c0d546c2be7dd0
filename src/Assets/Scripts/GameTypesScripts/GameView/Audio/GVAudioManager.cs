/*
 * Plays in-level music and HUD sound effects from the AudioSource components on its own game
 * object. The first source carries the music, and later sources are reached by the SOUND_ index
 * constants. VAwake collects those sources and subscribes to level state changes, standard button
 * clicks and the digging bar refill event. VStart then hooks the click handlers of tk2d UI items
 * found in the scene. Level state changes drive PlayMusic and StopMusic, which pick the clip from
 * CurrentWorld and CurrentLevel. The SoundsMuted and MusicMuted flags only decide what may start;
 * setting them does not stop anything already playing.
 */
using Zalriro.GameLogic.Interactive.Button;
using Zalriro.GameLogic.Interfaces;
using Zalriro.GameView.HUD.Controls;
using Zalriro.GameView.States;
using Lib.GameEngine.Inputs.Interactions;
using Lib.GameEngine.States;
using Lib.Utils.Timer;
using System;
using UnityEngine;

namespace Zalriro.GameView.Audio
{
    public class GVAudioManager : GameBehaviour
    {

        #region Musiques
        /// <summary>
        /// Sound constants are indices into the sounds array. Index 0 is the music source, so they
        /// start at 1. SOUND_EAT shares index 1 with LARVA_BLOUP and plays the same source.
        /// </summary>
        public const int LARVA_BLOUP = 1;
        public const int SOUND_EAT = LARVA_BLOUP;

        public const int SOUND_HUD_CLICK = 2;

        public const int SOUND_HUD_STANDARD_BUTTON_CLICK = 3;

        public const int SOUND_HUD_MOTOR = 4;

        public const int SOUND_HUD_REFILL_BAR = 5;


        /// <summary>
        /// Index pour le controler MUSICS.
        /// </summary>
        public const int MUSIC_LEVEL = 1;

        /// <summary>
        /// Index pour le controler MUSICS.
        /// </summary>
        public const int MUSIC_WORLD_2 = 4;

        /// <summary>
        /// Index pour le controler MUSICS.
        /// </summary>
        public const int MUSIC_LOSE = 2;
        /// <summary>
        /// Index pour le controler MUSICS.
        /// </summary>
        public const int MUSIC_WIN = 3;

        #endregion Musiques  

        /// <summary>
        /// Musique de fond des levels bonus du monde de jeu 1.
        /// </summary>
        public AudioClip levelMusicWorld1Bonus;
        /// <summary>
        /// Musique de fond du monde de jeu 1.
        /// </summary>
        public AudioClip levelMusicWorld1;
        /// <summary>
        /// Musique de fond du monde de jeu 2.
        /// </summary>
        public AudioClip levelMusicWorld2;
        /// <summary>
        /// Jingle défaite.
        /// </summary>
        public AudioClip loseJingle;
        /// <summary>
        /// Jingle victoire.
        /// </summary>
        public AudioClip winJingle;

        /// <summary>
        /// HUD control whose clicks ClickSound leaves silent; it is matched by the instance id of
        /// its game object.
        /// </summary>
        public GameObject controlLeft;

        /// <summary>
        /// Excluded from the click sound in the same way as controlLeft.
        /// </summary>
        public GameObject controlRight;

        /// <summary>
        /// Motor control: VStart leaves it out of the click subscription and plays the click sound
        /// on press (OnDownUIItem) instead.
        /// </summary>
        public GameObject controlMotor;

        /// <summary>
        /// Every tk2d UI item found in the scene at VStart, kept only to attach ClickSound.
        /// </summary>
        private tk2dUIItem[] buttons;

        /// <summary>
        /// UI items under the path ../UI Ingame/Left, resolved in VGetReferences and also wired to
        /// ClickSound.
        /// </summary>
        private tk2dUIItem[] buttonsPreview;

        /// <summary>
        /// AudioSource associé à la musique de fond du jeu.
        /// </summary>
        private AudioSource musicController;

        /// <summary>
        /// Ensemble des AudioSource REFERENCES en index 0.
        /// </summary>
        private AudioSource[] sounds;

        /// <summary>
        /// Standard buttons gathered once in VAwake; the Clickable of each one triggers
        /// ClickStandardButton.
        /// </summary>
        private StandardButton[] standardButtons;

        /// <summary>
        /// Volume initial de la musique de fond, permettant de la restaurer après une mise à en pause à volume réduit.
        /// </summary>
        private float musicVolumeTemp;

        /// <summary>
        /// When true, PlaySound, ClickSound and ClickStandardButton start nothing, and sources
        /// already playing keep playing.
        /// </summary>
        private bool m_soundsMuted;

        /// <summary>
        /// When true, PlayMusic returns without touching the music source, but StopMusic still
        /// works.
        /// </summary>
        private bool m_musicMuted;

        public bool SoundsMuted
        {
            get
            {
                return this.m_soundsMuted;
            }
            set
            {
                this.m_soundsMuted = value;
            }
        }

        public bool MusicMuted
        {
            get
            {
                return this.m_musicMuted;
            }
            set
            {
                this.m_musicMuted = value;
            }
        }

        /// <summary>
        /// Compared with the GVState.Worlds values cast to int to pick the level music.
        /// </summary>
        public int CurrentWorld { get; set; }

        /// <summary>
        /// Level name; in world 1, PlayMusic treats a name ending in X as a bonus level.
        /// </summary>
        public string CurrentLevel { get; set; }

        #region LIFE CYCLE METHODS


        /// <summary>
        /// Récupère les références sur les conteneurs et items requis.
        /// </summary>
        protected override void VGetReferences()
        {
            base.VGetReferences();

            // The path is relative to this transform's parent. This object must sit beside a UI
            // Ingame object with a Left child, or Find returns null and the call throws.
            this.buttonsPreview = transform.Find("../UI Ingame/Left").GetComponentsInChildren<tk2dUIItem>();
        }

        internal override void VAwake()
        {
            base.VAwake();

            // The sound constants reach index 5, so six sources are expected in order; a missing
            // one makes later indexing throw.
            this.sounds = this.GetComponents<AudioSource>();
            this.musicController = this.sounds[0];
            // Captured once here; this is the volume OnResumeLevel restores after the 0.10 pause
            // volume.
            this.musicVolumeTemp = musicController.volume;

            // Static event; OnLevelStateChanged dispatches each LevelState to the matching music
            // action.
            GVStateHandler.LevelStateChanged += this.OnLevelStateChanged;
            this.standardButtons = FindObjectsOfType<StandardButton>();

            for (int i = 0; i < standardButtons.Length; ++i)
            {
                // Each StandardButton needs a Clickable on itself or on a child.
                standardButtons[i].GetComponentInChildren<Clickable>().OnClickEvent += this.ClickStandardButton;
            }

            // Needs a GVDiggingBar in the scene; its refill event plays the refill bar sound
            // without interrupting a copy already playing.
            FindObjectOfType<GVDiggingBar>().OnRefillAction += new OnRefillActionHandler(OnRefillBarAction);
        }

        internal override void VStart()
        {
            // Only items active at start are found, so items created later get no click sound.
            this.buttons = FindObjectsOfType<tk2dUIItem>();

            for (int i = 0; i < buttons.Length; ++i)
            {
                // Skips items named Scroll and the motor control, whose press is handled below.
                if (!buttons[i].name.Equals("Scroll") && buttons[i].gameObject.GetInstanceID() != controlMotor.GetInstanceID())
                    this.buttons[i].OnClickUIItem += this.ClickSound;
            }

            for (int i = 0; i < buttonsPreview.Length; ++i)
            {
                this.buttonsPreview[i].OnClickUIItem += this.ClickSound;
            }

            this.controlMotor.GetComponent<tk2dUIItem>().OnDownUIItem += this.ClickSound;
        }

        /// <summary>
        /// Passing interrupt true restarts the refill sound even mid-play, unlike
        /// OnRefillBarAction.
        /// </summary>
        public void OnPowerupBoxCollected()
        {
            PlaySound(SOUND_HUD_REFILL_BAR, true);
        }

        #endregion LIFE CYCLE METHODS

        #region GAMEPLAY

        /// <summary>
        /// Private method: Défini le comportement à adopter pour ce manager pour chaque étape du level.
        /// </summary>
        /// <param name="state">LevelState</param>
        private void OnLevelStateChanged(LevelState state)
        {
            // States not listed fall to default and change nothing.
            switch (state)
            {
                case LevelState.Started:
                    this.OnStartLevel();
                    break;

                case LevelState.Paused:
                    this.OnPauseLevel();
                    break;

                case LevelState.Resumed:
                    this.OnResumeLevel();
                    break;

                case LevelState.Won:
                    this.OnWinLevel();
                    break;

                case LevelState.Lost:
                    this.OnLoseLevel();
                    break;

                case LevelState.Quit:
                    this.OnQuitLevel();
                    break;

                case LevelState.Reloaded:
                    this.OnReloadLevel();
                    break;

                default:
                    break;
            }
        }

        private void OnStartLevel()
        {
            // Skips a restart while the world 1 clip is loaded. After StopMusic clears the clip,
            // or after a jingle has replaced it, the level music starts again and loops.
            if (this.musicController.clip != this.levelMusicWorld1)
            {
                this.PlayMusic(GVAudioManager.MUSIC_LEVEL, true);
            }
        }

        /// <summary>
        /// Action sur musique de fond en pause (volume réduit).
        /// </summary>
        private void OnPauseLevel()
        {
            // Fixed pause volume; OnResumeLevel restores the value saved in VAwake.
            this.musicController.volume = 0.10f;
        }

        /// <summary>
        /// Action sur musique de fond en repris.
        /// </summary>
        private void OnResumeLevel()
        {
            this.musicController.volume = this.musicVolumeTemp;
        }

        /// <summary>
        /// Action sur musique de fond lorque défaite (jingle).
        /// </summary>
        private void OnLoseLevel()
        {
            // Jingles play once (loop false) and stay loaded as the clip until the next PlayMusic
            // or StopMusic.
            this.PlayMusic(GVAudioManager.MUSIC_LOSE, false);
        }

        /// <summary>
        /// Action sur musique de fond lorsque victoire (jingle).
        /// </summary>
        private void OnWinLevel()
        {
            this.PlayMusic(GVAudioManager.MUSIC_WIN, false);
        }

        /// <summary>
        /// Action sur la musique de fond lorsqu'en level en cours, désactivée (musique de fond menu externe).
        /// </summary>
        private void OnQuitLevel()
        {
            // Clearing the clip lets the next Started state replay the level music.
            this.StopMusic(GVAudioManager.MUSIC_LEVEL);
        }

        private void OnReloadLevel()
        {
            this.StopMusic(GVAudioManager.MUSIC_LEVEL);
        }

        private void OnRefillBarAction()
        {
            this.PlaySound(GVAudioManager.SOUND_HUD_REFILL_BAR, false);
        }

        /// <summary>
        /// Plays the source at index 3 directly, so a repeated click restarts it instead of being
        /// skipped.
        /// </summary>
        private void ClickStandardButton()
        {
            if (!this.m_soundsMuted)
                this.sounds[SOUND_HUD_STANDARD_BUTTON_CLICK].Play();
        }

        private void ClickSound(tk2dUIItem item)
        {
            if (!m_soundsMuted)
            {
                // The left and right movement controls click silently; every other wired item
                // plays the source at index 2.
                if (item.gameObject.GetInstanceID() != controlLeft.GetInstanceID() && item.gameObject.GetInstanceID() != controlRight.GetInstanceID())
                    this.sounds[GVAudioManager.SOUND_HUD_CLICK].Play();
            }
        }

        #endregion GAMEPLAY

        #region SONORES

        /// <summary>
        /// Selects a clip from the music id, then sets looping and plays the music source. Example:
        /// world 1 with CurrentLevel 4X chooses levelMusicWorld1Bonus. An id or world with no case
        /// keeps the current clip, and that clip is still played.
        /// </summary>
        public void PlayMusic(int music, bool loop)
        {
            if (!m_musicMuted)
            {
                switch (music)
                {
                    case MUSIC_LEVEL :
                        {
                            switch (CurrentWorld)
                            {
                                case (int)GVState.Worlds.LEVEL_WORLD_1:
                                    // CurrentLevel must be set before a world 1 level starts,
                                    // since EndsWith is called on it.
                                    if (CurrentLevel.EndsWith("X"))
                                        musicController.clip = levelMusicWorld1Bonus;
                                    else
                                        musicController.clip = levelMusicWorld1;
                                    
                                    break;
                                case (int)GVState.Worlds.LEVEL_WORLD_2:
                                    musicController.clip = levelMusicWorld2;
                                    break;
                            }
                            break;
                        }
                    case MUSIC_LOSE:
                        {
                            musicController.clip = loseJingle;
                            break;
                        }
                    case MUSIC_WIN:
                        {
                            musicController.clip = winJingle;
                            break;
                        }
                }

                musicController.loop = loop;
                musicController.Play();
            }
        }

        /// <summary>
        /// Only MUSIC_LEVEL is handled, and MusicMuted is ignored. Nulling the clip means
        /// OnStartLevel no longer sees the world 1 music; other ids do nothing.
        /// </summary>
        public void StopMusic(int music)
        {
            switch (music)
            {
                case GVAudioManager.MUSIC_LEVEL:
                    {
                        this.musicController.Stop();
                        this.musicController.clip = null;
                        break;
                    }
            }
        }

        /// <summary>
        /// With interrupt false, a sound already playing is left alone. With interrupt true, it is
        /// stopped first and so always restarts.
        /// </summary>
        public void PlaySound(int soundIndex, bool interrupt)
        {
            if (!m_soundsMuted)
            {
                if (interrupt)
                {
                    this.sounds[soundIndex].Stop();
                }

                if (!this.sounds[soundIndex].isPlaying)
                {
                    this.sounds[soundIndex].Play();
                }
            }
        }

        public void StopSounds()
        {
            // Includes the music source at index 0, so the music stops too.
            foreach (AudioSource source in this.sounds)
            {
                source.Stop();
            }
        }

        #endregion SONORES
    }
}

/*
 * Shows the player's digging power as a gauge whose clipped sprite follows a level from 0 to 1.
 * Colors and animator triggers reflect the empty, filled and infinite states. Setting Level clamps
 * the value, fires Empty or NotEmpty only when the gauge crosses zero, then recolors and reclips
 * the gauge. InfiniteMode freezes Level and tweens the colors to yellow. Refill tweens Level from
 * 0 to 1, and the refill event lets listeners such as the audio manager react.
 */
using System;
using Lib.GameEngine.States;
using Lib.GameEngine.Inputs.Interactions;
using UnityEngine;
using Lib.InGame.FX.Tween;
using Lib.Utils;

namespace Zalriro.GameView.HUD.Controls
{
    /// <summary>
    /// Jauge des pouvoirs du joueur pris sur les murs.
    /// </summary>
    public class GVDiggingBar : GameBehaviour, IGVDiggingBar
    {
        #region ATTRIBUTES

        [SerializeField]
	    private Animator m_animator;

        [SerializeField]
	    private tk2dSprite m_glow;

        /// <summary>
        /// Tween helpers from the Tweenable components on the glow and level sprites. Each tween is
        /// named, so a running one can be stopped before a new one starts.
        /// </summary>
        private ITweenable m_tweenGlow;

        [SerializeField]
	    private tk2dClippedSprite m_jauge;

        private ITweenable m_tweenJauge;

        /// <summary>
        /// Records whether the last level was zero, so animator triggers fire only on transitions.
        /// </summary>
        private bool m_empty;
        
        private float m_level;

        private bool m_infiniteMode;

        private tk2dTextMesh m_priceText;

        private int m_price;

        /// <summary>
        /// Colors are written as 0-255 RGBA values.
        /// </summary>
        private Vector4[] m_purple = new Vector4[]
        { 
            new Vector4(203,101,255,113), 
            new Vector4(185,58,255,255)
        };

        private Vector4[] m_red = new Vector4[]
        { 
            new Vector4(255,0,0,255),
            new Vector4(255,0,0,255)
        };

        private Vector4[] m_yellow = new Vector4[]
        { 
            new Vector4(255,204,36,255),
            new Vector4(247,202,0,255)
        };

        private Vector4[] m_green = new Vector4[]
        { 
            new Vector4(0,255,0,255),
            new Vector4(247,202,0,255)
        };

        #endregion ATTRIBUTES

        #region EVENT HANDLERS

        public event OnRefillActionHandler OnRefillAction;

        #endregion EVENT HANDLERS

        #region GETTERS & SETTERS

        public float Level
        {
            get
            {
                return m_level;
            }
            set
            {
                // In infinite mode the assignment is dropped, so the stored level stays as it was.
                if (!m_infiniteMode)
                {
                    // Example: 1.4 stores 1 and -0.2 stores 0.
                    float clampedValue = Mathf.Clamp01(value);

                    m_level = clampedValue;

                    // Going from a positive level to 0 sets m_empty and fires Empty once. Later
                    // zeros fire nothing until the level rises above 0, which fires NotEmpty.
                    if (clampedValue <= 0.0f && !m_empty)
                    {
                        m_empty = true;
                        UpdateContent();
                    }
                    else if (clampedValue > 0.0f && m_empty)
                    {
                        m_empty = false;
                        UpdateContent();
                    }

                    UpdateColor();
                    UpdateLevel();
                }
            }
        }

        public bool InfiniteMode
        {
            get
            {
                return m_infiniteMode;
            }
            set
            {
                // An unchanged value returns early, so triggers and color tweens are not
                // restarted.
                if (m_infiniteMode == value)
                {
                    return;
                }

                // Stored before the update calls, because UpdateColor, UpdateLevel and
                // UpdateContent all read it.
                m_infiniteMode = value;

                if (value)
                {
                    ActivateInfiniteMode();
                }
                else
                {
                    DeactivateInfiniteMode();
                }
            }
        }

        public int Price
        {
            set
            {
                m_price = value;
                m_priceText.text = value.ToString();
                m_priceText.Commit();
                // Price affects the color only when both price and level are 0.
                UpdateColor();
            }
        }

        #endregion GETTERS & SETTERS

        #region LIFECYCLE METHODS

        internal override void VAwake()
        {
            base.VAwake();
            // Starts full; the clip and colors are not refreshed until Level or InfiniteMode is
            // set.
            m_level = 1.0f;
        }

        protected override void VGetReferences()
        {
            m_animator = GetComponent<Animator>();
            m_glow = transform.Find("Jauge/Glow").GetComponent<tk2dSprite>();
            m_tweenGlow = m_glow.GetComponent<Tweenable>();
            m_jauge = transform.Find("Jauge/Level").GetComponent<tk2dClippedSprite>();
            m_tweenJauge = m_jauge.GetComponent<Tweenable>();
            m_priceText = transform.Find("Texts/Fill it up/Fill it up/Cost").GetComponent<tk2dTextMesh>();
        }

        #endregion LIFECYCLE METHODS


        #region ANIMATING

        public void Refill()
        {
            // Animation du remplissage de la jauge.

            m_tweenJauge.Stop("refill");

            // Stopping first keeps two refill tweens from writing Level at once. Each value passes
            // through the Level setter over the 0.25 seconds, so clamping, triggers and recoloring
            // apply, and nothing changes in infinite mode.
            m_tweenJauge.Animate("refill", delegate(float value)
            {
                Level = value;
            }, 0.0f, 1.0f, 0.25f, Tweenable.Linear);
        }
        
        public void Hide()
        {
            m_animator.SetBool("Visible" , false);
        }
        public void Show()
        {
            m_animator.SetBool("Visible", true);
        }

        public void Blop()
        {
            // Reads animator layer 1; no Blop trigger is queued while that layer is in its Empty
            // blop state.
            if (!m_animator.GetCurrentAnimatorStateInfo(1).IsName("Empty blop"))
                m_animator.SetTrigger("Blop");
        }
        
        private void ActivateInfiniteMode()
        {
            UpdateColor();
            UpdateLevel();
            UpdateContent();
        }

        private void DeactivateInfiniteMode()
        {
            UpdateColor();
            UpdateLevel();
            UpdateContent();
        }

        #endregion ANIMATING


        #region DISPLAY

        private void UpdateLevel()
        {
            // Shifts the clip rect left by the missing part. Example: level 0.25 gives a rect from
            // -0.75 to 0.25, so a quarter of the unit range overlaps the sprite.
            m_jauge.ClipRect = new Rect(-(1.0f - m_level), 0.0f, 1.0f, 1.0f);
        }

        private void UpdateColor()
        {
            // Any exception while coloring is logged and swallowed, so the setters that call this
            // carry on.
            try
            {
                if (m_infiniteMode)
                {
                    SwitchColor(m_yellow[0], m_yellow[1]);
                }
                else if (m_price == 0 && m_level == 0.0f)
                {
                    // Only the glow changes here; the gauge keeps its previous color.
                    m_glow.color = MakeColor(m_green[0]);
                }
                else
                {
                    // Linear blend from red at level 0 toward purple at level 1. Example: level
                    // 0.5 gives (255,0,0,255) + (-35,29,127.5,0) = (220,29,127.5,255), then
                    // divided by 255.
                    Vector4 jaugeColor = (m_red[1] + (m_purple[1] - m_red[1]) * m_level) / 255.0f;
                    Vector4 glowColor = (m_red[1] + (m_purple[0] - m_red[0]) * m_level) / 255.0f;
                    m_jauge.color = MakeColor(jaugeColor);
                    m_glow.color = MakeColor(glowColor);
                }
            }
                catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }

        private void UpdateContent()
        {
            if (m_infiniteMode)
            {
                m_animator.SetTrigger("Infinite");
            }
            else if (m_empty)
            {
                m_animator.SetTrigger("Empty");
            }
            else
            {
                m_animator.SetTrigger("NotEmpty");
            }
        }

        private Color MakeColor(Vector4 rgba)
        {
            return new Color(rgba.x, rgba.y, rgba.z, rgba.w);
        }

        /// <summary>
        /// Vector4 colors passed here convert to Vector3 and lose alpha, and each tweened Color is
        /// built from three values, so alpha becomes 1. Both tweens start from the current color
        /// and last 0.15 seconds.
        /// </summary>
        private void SwitchColor(Vector3 glowColor, Vector3 jaugeColor)
        {
            // Glow color
            Vector3 currentGlowColor = new Vector3(m_glow.color.r, m_glow.color.g, m_glow.color.b);

            m_tweenGlow.Stop("switchGlowColor");
            m_tweenGlow.Animate("switchGlowColor",
                delegate(Vector3 val) { m_glow.color = new Color(val.x, val.y, val.z); },
                currentGlowColor,
                glowColor / 255.0f,
                0.15f,
                Tweenable.EaseInExpo
            );

            // Jauge color
            Vector3 currentJaugeColor = new Vector3(m_jauge.color.r, m_jauge.color.g, m_jauge.color.b);

            m_tweenJauge.Stop("switchJaugeColor");
            m_tweenJauge.Animate("switchJaugeColor",
                delegate(Vector3 val) { m_jauge.color = new Color(val.x, val.y, val.z); },
                currentJaugeColor,
                jaugeColor / 255.0f,
                0.15f,
                Tweenable.EaseInExpo
            );
        }

        #endregion DISPLAY

        #region COMMANDS / LISTENERS CALLS

        private void ACT_Refill()
        {
            // Raised only when a listener is attached; GVAudioManager subscribes in its VAwake to
            // play the refill bar sound.
            if (this.OnRefillAction != null)
            {
                this.OnRefillAction();
            }
        }

        #endregion COMMANDS / LISTENERS CALLS
    }
}

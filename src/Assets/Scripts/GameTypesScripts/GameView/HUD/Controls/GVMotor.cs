/*
 * Controls the HUD motor button. An animator on the object shows or hides it through a Visible
 * flag. A child icon animator shows on, off or falling according to the hero state passed to
 * OnPlayerStateChanged. ACT_Click forwards a click to any OnButtonClickAction listener.
 */
using Lib.GameEngine.States;
using Lib.GameEngine.Inputs.Interactions;
using UnityEngine;

namespace Zalriro.GameView.HUD.Controls
{
    /// <summary>
    /// Bouton avec icône du moteur (on/off)
    /// </summary>
    public class GVMotor : GameBehaviour, IGVMotor
    {
        #region ENUMS

        /// <summary>
        /// These numbers are what the icon animator receives as its State integer.
        /// </summary>
        private enum State
        { 
            On = 1,
            Off = 2,
            Fall = 3
        }

        #endregion ENUMS

        #region ATTRIBUTES

        private Animator m_animator;
        private Animator m_iconAnimator;

        #endregion ATTRIBUTES

        #region EVENT HANDLERS

        public event OnButtonClickActionHandler OnButtonClickAction;

        #endregion EVENT HANDLERS

        #region LIFECYCLE METHODS

        protected override void VGetReferences()
        {
            m_animator = GetComponent<Animator>();
            // The icon animator lives on the child named Moto button sprite.
            m_iconAnimator = transform.Find("Moto button sprite").GetComponent<Animator>();
        }

        #endregion LIFECYCLE METHODS

        #region DISPLAY

        public void Hide()
        {
            m_animator.SetBool("Visible", false);
        }

        public void Show()
        {
            m_animator.SetBool("Visible", true);
        }

        public void OnPlayerStateChanged(HeroState state)
        {
            switch (state)
            {
                case HeroState.RUNNING:
                    m_iconAnimator.SetInteger("State", (int)State.On);
                    break;
                case HeroState.STOPPED:
                    m_iconAnimator.SetInteger("State", (int)State.Off);
                    break;
                case HeroState.FALLING:
                    m_iconAnimator.SetInteger("State", (int)State.Fall);
                    break;
                // Other hero states leave the icon as it was.
                default:
                    break;
            }
        }

        #endregion DISPLAY

        #region COMMANDS / LISTENERS CALLS

        private void ACT_Click()
        {
            // The event is raised only when at least one listener is attached.
            if (this.OnButtonClickAction != null)
            {
                this.OnButtonClickAction();
            }
        }

        #endregion COMMANDS / LISTENERS CALLS
    }
}

/*
 * Holds the four powerup buttons of the in-game board and forwards display updates to them by
 * index: 0 Freeze, 1 Shield, 2 Toolbox, 3 Pheromon. VAwake allocates the array and VGetReferences
 * fills it from child transforms, so the array must exist before references are gathered. The ACT_
 * methods raise OnPowerupAction with the matching GLConstants bonus id when a listener is
 * attached.
 */
using Lib.GameEngine.States;
using Lib.GameEngine.Inputs.Interactions;
using UnityEngine;
using Lib.InGame.FX.Tween;
using Zalriro.GameLogic;

namespace Zalriro.GameView.HUD.Controls
{
    /// <summary>
    /// Tableau des boutons de powerups.
    /// </summary>
    public class GVBoard : GameBehaviour, IGVBoard
    {
        private GVBoardButton[] m_powerups;

        #region EVENT HANDLER

        public event OnPowerupActionHandler OnPowerupAction;

        #endregion

        #region LIFE CYCLE METHODS

        internal override void VAwake()
        {
            // Allocated ahead of base.VAwake. VGetReferences writes into these four slots and
            // would fail on a null array.
            m_powerups = new GVBoardButton[4];
            base.VAwake();
        }

        protected override void VGetReferences()
        {
            // The slot order fixes the index that callers pass to ActivatePowerup,
            // DeactivatePowerup, UpdateCooldown and SetPowerupPrice.
            m_powerups[0] = transform.Find("Powerups/Freeze").GetComponent<GVBoardButton>();
            m_powerups[1] = transform.Find("Powerups/Shield").GetComponent<GVBoardButton>();
            m_powerups[2] = transform.Find("Powerups/Toolbox").GetComponent<GVBoardButton>();
            m_powerups[3] = transform.Find("Powerups/Pheromon").GetComponent<GVBoardButton>();
        }

        #endregion


        #region ANIMATING

        public void Hide()
        {
            this.Hide(true, true, true , true);
        }

        /// <summary>
        /// Each true flag is passed to Show as false, so Hide(true, false, false, false) means
        /// Show(false, true, true, true).
        /// </summary>
        public void Hide(bool hourglass, bool shield, bool toolbox, bool pheromon)
        {
            this.Show(!hourglass, !shield, !toolbox, !pheromon);
        }

        public void Show()
        {
        }

        public void Show(bool hourglass , bool shield , bool toolbox , bool pheromon)
        {
        }

        #endregion

        #region DISPLAY

        /// <summary>
        /// hasCooldown chooses between starting and clearing the button's cooldown display. The
        /// index must be 0 to 3, or the array access throws.
        /// </summary>
        public void ActivatePowerup(int index, bool hasCooldown)
        {
            if (hasCooldown)
            {
                m_powerups[index].ActivateCooldown();
            }
            else
            {
                m_powerups[index].DeactivateCooldown();
            }
        }

        /// <summary>
        /// Has the same effect as ActivatePowerup(index, false).
        /// </summary>
        public void DeactivatePowerup(int index)
        {
            m_powerups[index].DeactivateCooldown();
        }

        public void UpdateCooldown(int index, int seconds)
        {
            m_powerups[index].UpdateCooldown(seconds);
        }

        public void SetPowerupPrice(int index, int price)
        {
            m_powerups[index].UpdatePrice(price);
        }

        #endregion


        #region COMMANDS / LISTENERS CALLS

        /// <summary>
        /// The event is raised only when at least one handler is attached, which avoids invoking a
        /// null delegate.
        /// </summary>
        private void ACT_UseFreeze()
        {
            if (this.OnPowerupAction != null)
            {
                this.OnPowerupAction(GLConstants.BONUS_SABLIER);
            }
        }

        /// <summary>
        /// The Shield button raises BONUS_DIGGINGINFINITE.
        /// </summary>
        private void ACT_UseInvicibility()
        {
            if (this.OnPowerupAction != null)
            {
                this.OnPowerupAction(GLConstants.BONUS_DIGGINGINFINITE);
            }
        }

        private void ACT_UseToolbox()
        {
            if (this.OnPowerupAction != null)
            {
                this.OnPowerupAction(GLConstants.BONUS_TOOLBOX);
            }
        }

        private void ACT_UsePheromon()
        {
           if (this.OnPowerupAction != null)
           {
               this.OnPowerupAction(GLConstants.BONUS_PEREMOMON);
           }
        }

        #endregion
    }
}

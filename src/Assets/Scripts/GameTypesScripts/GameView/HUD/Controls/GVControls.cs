/*
 * Drives the in-game control panel: the pause and reload actions and the counter of collected
 * larvae against the total. VGetReferences finds the two text meshes under Score and the Animator,
 * and throws MissingComponentException if any of them is missing. Setting TotalLarvas or
 * CollectedLarvas rewrites and commits the matching text. Show and Hide set the Animator's Visible
 * bool.
 */
using Lib.GameEngine.States;
using Lib.GameEngine.Inputs.Interactions;
using UnityEngine;
using Lib.Utils.Timer;
using Lib.InGame.FX.Tween;

namespace Zalriro.GameView.HUD.Controls
{
    /// <summary>
    /// Boutons de contrôle (pause, replay) + display de la progression du level en cours (soit le nombre de larves à sauver pour réussir le level).
    /// </summary>
    public class GVControls : GameBehaviour, IGVControls
    {
        #region ATTRIBUTES
	
        /// <summary>
        /// Display Total
        /// </summary>
	    private tk2dTextMesh m_textTotal;
	
        /// <summary>
        /// Display Current
        /// </summary>
	    private tk2dTextMesh m_textCollected;

        private Animator m_animator;
        
        /// <summary>
        /// Total valeur
        /// </summary>
        private int m_totalLarvas;

        /// <summary>
        /// Current valeur
        /// </summary>
        private int m_collectedLarvas;

        #endregion

        #region EVENT HANDLERS

        public event OnPauseActionHandler OnPauseAction;

        public event OnReloadActionHandler OnReloadAction;

        #endregion

        #region GETTERS & SETTERS

        public int TotalLarvas
        {
            get
            {
                return m_totalLarvas;
            }
            set
            {
                // Commit rebuilds the tk2d mesh so that the new text actually appears.
                m_textTotal.text = value.ToString();
                m_textTotal.Commit();
                m_totalLarvas = value;
            }
        }

        public int CollectedLarvas
        {
            get
            {
                return m_collectedLarvas;
            }
            set
            {
                // Every assignment fires the Collected trigger, even when the value is unchanged,
                // so the counter animates on each set.
                m_animator.SetTrigger("Collected");
                m_textCollected.text = value.ToString();
                m_textCollected.Commit();
                m_collectedLarvas = value;
            }

        }

        #endregion

        #region UNITY LIFECYCLE

        protected override void VGetReferences()
        {
            m_textTotal = transform.Find("Score/Total").GetComponent<tk2dTextMesh>();
            m_textCollected = transform.Find("Score/Collected").GetComponent<tk2dTextMesh>();

            m_animator = GetComponent<Animator>();

            // Failing at setup keeps the setters and Show/Hide from later hitting null references.
            if (m_textTotal == null || m_textCollected == null || m_animator == null)
                throw new MissingComponentException("Missing components !");
        }

        #endregion

        #region DISPLAY

        public void Hide()
        {
            m_animator.SetBool("Visible", false);
        }

        public void Show()
        {
            m_animator.SetBool("Visible", true);
        }

        #endregion

        #region COMMANDS / LISTENERS EXECUTION

        /// <summary>
        /// The pause and reload events are invoked only when a handler is attached.
        /// </summary>
        private void ACT_Pause()
        {
            if (this.OnPauseAction != null)
            {
                this.OnPauseAction();
            }
        }

        private void ACT_Reload()
        {
            if (this.OnReloadAction != null)
            {
                this.OnReloadAction();
            }
        }

        #endregion
    }
}

/*
 * Displays the crystal balance and a purchase cost, with an Animator for visibility and spend
 * effects. The Balance setter stores the value at once but updates the text 0.2 s later through
 * TimerUtil. Spend shows the price as a negative cost and plays the spend animation only for a
 * nonzero price.
 */
using Lib.GameEngine.States;
using Lib.Utils;
using Lib.Utils.Timer;
using UnityEngine;

namespace Zalriro.GameView.HUD.Controls
{
    public class GVCrystalsCounter : GameBehaviour
    {
        #region VARIABLES

        public tk2dTextMesh _cost;

        public tk2dTextMesh _textBalance;

        private Animator _animator;

        private int _balance;

        private GameObject _btn;

        #endregion VARIABLES

        #region GETTERS & SETTERS

        public int Balance
        {
            get
            {
                return this._balance;
            }
            set
            {
                // Each delayed update captures its own value, so after rapid sets the last one to
                // fire decides the text. The Balance getter returns the new value before the text
                // changes.
                TimerUtil.instance.CreateDelay(0.2f, delegate
                {
                    this._textBalance.text = value.ToString();
                    this._textBalance.Commit();
                });
                
                this._balance = value;
            }
        }

        public int Cost
        {
            set
            {
                // For example, a cost of 25 is shown as "-25".
                this._cost.text = string.Format("-{0}", value.ToString());
                this._cost.Commit();
            }
        }

        #endregion GETTERS & SETTERS

        #region UNITY LIFECYCLE

        protected override void VGetReferences()
        {
            this._animator = GameObjectUtils.GetComponent<Animator>(this.gameObject);
            this._btn = this.transform.Find("Button+").gameObject;
            // The Button+ child is hidden during reference setup.
            this._btn.SetActive(false);
        }

        #endregion UNITY LIFECYCLE

        #region DISPLAY

        public void Show()
        {
            this._animator.SetBool("Visible", true);
        }

        public void Hide()
        {
            this._animator.SetBool("Visible", false);
        }

        public void Blop()
        {
            this._animator.SetTrigger("Counter used up");
        }

        public void Spend(int price)
        {
            this.Cost = price;

            // A zero price still updates the cost text but plays no animation.
            if (price != 0)
                this._animator.SetTrigger("Counter used");
        }

        #endregion DISPLAY
    }
}

/*
 * Shows the store's currency balance and animates when it changes. The store's balance event
 * rewrites the text, and its insufficient-funds event fires a warning trigger.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Zalriro.GameLogic;

namespace Zalriro.GameView.Menu
{
    public class GVCrystalCounter : GameBehaviour
    {
        public tk2dTextMesh _balance;

        private Animator _animator;

        private bool _changed;

        public int Balance
        {
            set
            {
                _balance.text = value.ToString();
                _balance.Commit();

                // The first balance set after VAwake only fills in the text; each later set also
                // fires the "Balance changed" animation.
                if (!_changed)
                {
                    _changed = true;
                }
                else
                {
                    _animator.SetTrigger("Balance changed");
                }
            }
        }

        internal override void VAwake()
        {
            base.VAwake();

            // Only the new balance is shown; the added amount is ignored.
            GLStore.MenuInstance.OnCurrencyAmountChanged += delegate(int balance, int amountAdded) {                
				Balance = balance;
            };

			GLStore.MenuInstance.OnInsufficientFunds += delegate() {
				_animator.SetTrigger("Insufficient");
            };

            _changed = false;
        }

        protected override void VGetReferences()
        {
            base.VGetReferences();

            _animator = GetComponent<Animator>();
        }
    }

}

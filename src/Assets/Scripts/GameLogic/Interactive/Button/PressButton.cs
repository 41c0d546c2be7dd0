/*
 * Turns a colliding body into a delayed trigger: the first collision on the Plateform child, from
 * anything outside the power layer, presses the plate and fires the button's trigger action one
 * second later. The child's CollisionTransmitter reports its collisions to this object, so the
 * plate itself needs no script of its own. The pressed flag latches until SetOff clears it, so
 * later collisions are ignored. A level reload cancels any pending delay. SetOn and SetOff swap
 * the sprite frames of both the base and the plate.
 */
using Zalriro.GameLogic;
using Lib.Utils.Timer;
using UnityEngine;

namespace Zalriro.GameLogic.Interactive.Button {
    public class PressButton : GeneralButton {
        private const string ANIM_OPEN_PRESS_BUTTON = "OpenPressButton B";
        private const string SPRITE_PRESS_BUTTON_BASE_ON = "press-button-base-on";
        private const string SPRITE_PRESS_BUTTON_BASE_OFF = "press-button-base-off";
        private const string SPRITE_PRESS_BUTTON_PLATEFORM_ON = "press-button-plateform-on";
        private const string SPRITE_PRESS_BUTTON_PLATEFORM_OFF = "press-button-plateform-off";
        /// <summary>
        /// Latch that lets only one delay be scheduled per press; only SetOff resets it.
        /// </summary>
        private bool m_pressed;
        private GameObject m_pressObject;
        private CollisionTransmitter m_collisionTransmitter;
        private Animator m_animator;
        private tk2dSprite m_tk2dSpriteBase;
        private tk2dSprite m_tk2dSpritePress;
        /// <summary>
        /// Handle kept so that a level reload can cancel a press that has not fired yet.
        /// </summary>
        private Delay _delay;

        protected override void VGetReferences() {
            base.VGetReferences();
            m_animator = GetComponent<Animator>();
            // The child must be named exactly "Plateform"; Find returns null otherwise, and
            // reading gameObject then throws.
            m_pressObject = transform.Find("Plateform").gameObject;
            m_collisionTransmitter = m_pressObject.GetComponent<CollisionTransmitter>();
            m_tk2dSpriteBase = GetComponent<tk2dSprite>();
            m_tk2dSpritePress = m_pressObject.GetComponent<tk2dSprite>();
        }

        internal override void VAwake() {
            base.VAwake();
            m_collisionTransmitter.CollisionDetected += CollisionDetected;
            GLLevelStates.instance.OnLevelStateChanged += (s) => {
                if (s == LevelState.Reloaded && _delay != null) {
                    TimerUtil.instance.RemoveDelay(_delay, false);
                    _delay = null;
                }
            };
        }

        private void CollisionDetected(Collision2D collision) {
            // Example: a body on the power layer lands on the plate and nothing happens; a crate
            // lands, and ActionTrigger runs one second later.
            if (m_pressed == false
                        && collision.gameObject.layer != (int)ObjectLayer.LAYER_POWER) {
                m_pressed = true;
                m_animator.SetBool("Pressed", true);
                _delay = TimerUtil.instance.CreateDelay(1f, ButtonPressed);
            }
        }

        public void ButtonPressed() {
            ActionTrigger();
        }

        protected override void SetOn() {
            m_tk2dSpriteBase.spriteId = m_tk2dSpriteBase.GetSpriteIdByName(SPRITE_PRESS_BUTTON_BASE_ON);
            m_tk2dSpritePress.spriteId = m_tk2dSpritePress.GetSpriteIdByName(SPRITE_PRESS_BUTTON_PLATEFORM_ON);
        }

        protected override void SetOff() {
            m_pressed = false;
            m_animator.SetBool("Pressed", false);
            m_tk2dSpriteBase.spriteId = m_tk2dSpriteBase.GetSpriteIdByName(SPRITE_PRESS_BUTTON_BASE_OFF);
            m_tk2dSpritePress.spriteId = m_tk2dSpritePress.GetSpriteIdByName(SPRITE_PRESS_BUTTON_PLATEFORM_OFF);
        }
    }
}

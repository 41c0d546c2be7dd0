/*
 * Makes a click on the ClickableZone child run the base trigger action, and shows an on or off
 * frame on the Sprite child. VAwake subscribes through m_clickZone, so VGetReferences must have
 * set it first.
 */
using Lib.GameEngine.Inputs.Interactions;
using UnityEngine;

namespace Zalriro.GameLogic.Interactive.Button {
    public class StandardButton : GeneralButton {
        private const string SPRITE_BUTTON_ACTIVE = "standard-button-on";
        private const string SPRITE_BUTTON_INACTIVE = "standard-button-off";
        private Clickable m_clickZone;

        protected override void VGetReferences() {
            base.VGetReferences();
            // Fills the inherited sprite field from the child named "Sprite"; SetOn and SetOff
            // below draw through it.
            m_tk2dSprite = transform.Find("Sprite").gameObject.GetComponent<tk2dSprite>();
            m_clickZone = transform.Find("ClickableZone").gameObject.GetComponent<Clickable>();
        }

        internal override void VAwake() {
            base.VAwake();
            m_clickZone.OnClickEvent += OnClick;
        }

        protected void OnClick() {
            ActionTrigger();
        }

        protected override void SetOn() {
            m_tk2dSprite.spriteId = m_tk2dSprite.GetSpriteIdByName(SPRITE_BUTTON_ACTIVE);
        }

        protected override void SetOff() {
            m_tk2dSprite.spriteId = m_tk2dSprite.GetSpriteIdByName(SPRITE_BUTTON_INACTIVE);
        }
    }
}

/*
 * Moves the child at "ParentPan/Pan" along x between its awake-time x (closed) and panOffset
 * (open). While opening it shows the "on" tk2d sprite, and while closing the "off" one. Each
 * OpenDoor or CloseDoor call either steps the pan or, once the pan has reached or passed the end,
 * snaps it there and reports the new state through the base SetDoor methods.
 */
using UnityEngine;

namespace Zalriro.InteractiveObject {
    public class SlideDoor : GeneralDoor {
        private const string NAME_MOVING_PAN = "ParentPan/Pan";
        private const string SPRITE_DOOR_ACTIVE = "door-slide-small-pan-on";
        private const string SPRITE_DOOR_INACTIVE = "door-slide-small-pan-off";
        private const string SPRITE_DOOR_ACTIVE_LARGE = "door-slide-large-pan-on";
        private const string SPRITE_DOOR_INACTIVE_LARGE = "door-slide-large-pan-off";

        private float initX;
        /// <summary>
        /// Absolute local x of the open position, not a distance from initX; opening stops once x
        /// is at or below it.
        /// </summary>
        public float panOffset;

        internal override void VAwake() {
            base.VAwake();
            movingPan = transform.Find(NAME_MOVING_PAN).gameObject;
            tk2dSprite = movingPan.GetComponent<tk2dSprite>();
            initX = movingPan.transform.localPosition.x;
        }

        protected override void CloseDoor(float speed) {
            if (movingPan.transform.localPosition.x < initX) {
                MovePan(Vector3.right, speed);
                linkerDirection = 1;
                SetInactiveDoorSprite();
            } else {
                SetDoorClosed();
                // Removes any overshoot from the last step, since the position is checked only
                // before moving.
                movingPan.transform.localPosition = new Vector3(initX, movingPan.transform.localPosition.y, 0);
            }
        }

        protected override void OpenDoor(float speed) {
            // If the door did not fully open, keep sliding til its fully opened.
            if (movingPan.transform.localPosition.x > panOffset) {
                MovePan(Vector3.left, speed);
                linkerDirection = -1;
                SetActiveDoorSprite();
            } else {
                SetDoorOpened();
                movingPan.transform.localPosition = new Vector3(panOffset, movingPan.transform.localPosition.y, 0);
            }
        }

        private void MovePan(Vector3 direction, float speed) {
            // The step scales with the door's own x scale, so a door scaled by 2 slides twice as
            // fast.
            movingPan.transform.Translate(direction * speed * Time.deltaTime * transform.localScale.x);
        }

        /// <summary>
        /// Called on every opening step; isBigDoor picks the large or small sprite name.
        /// </summary>
        private void SetActiveDoorSprite() {
            if (isBigDoor)
                tk2dSprite.spriteId = tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_ACTIVE_LARGE);
            else
                tk2dSprite.spriteId = tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_ACTIVE);
        }

        private void SetInactiveDoorSprite() {
            if (isBigDoor)
                tk2dSprite.spriteId = tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_INACTIVE_LARGE);
            else
                tk2dSprite.spriteId = tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_INACTIVE);
        }

        /// <summary>
        /// Divides by panOffset, the open x position, rather than by the travel from initX.
        /// </summary>
        public override float GetRotateIconSpeed() {
            return (objectState == (int)ObjectsStatesName.REWINDING_ACTIVATE ||
                                       objectState == (int)ObjectsStatesName.DESACTIVATING) ?
                closeSpeed / panOffset : openSpeed / panOffset;
        }
    }
}

/*
 * Turns the child "Pan" about local z between 0 (closed) and openAngle (open), showing the tk2d
 * "on" sprite while opening and "off" while closing. Each OpenDoor or CloseDoor call first checks
 * the signed angle from GetAnglePan. If the end has been reached or passed, it snaps the rotation
 * there and calls the base SetDoor method; otherwise MovePan turns the pan one more step. The
 * comparisons expect lefty doors to open toward a positive openAngle and other doors toward a
 * negative one.
 */
using UnityEngine;

namespace Zalriro.InteractiveObject {
    public class RotateDoor : GeneralDoor {
        private const string NAME_MOVING_PAN = "Pan";
        private const string SPRITE_DOOR_ACTIVE = "door-rotate-small-pan-on";
        private const string SPRITE_DOOR_INACTIVE = "door-rotate-small-pan-off";
        private const string SPRITE_DOOR_ACTIVE_LARGE = "door-rotate-large-pan-on";
        private const string SPRITE_DOOR_INACTIVE_LARGE = "door-rotate-large-pan-off";

        public float openAngle;
        public bool lefty;

        internal override void VAwake() {
            // Assigned before base.VAwake, so movingPan and tk2dSprite are already set while the
            // base method runs.
            movingPan = transform.Find(NAME_MOVING_PAN).gameObject;
            tk2dSprite = movingPan.GetComponent<tk2dSprite>();
            base.VAwake();
        }

        protected override void CloseDoor(float speed) {
            // If the door did not fully close, keep rotating til its fully closed.
            if (lefty) {
                // The check runs before moving, so the pan can pass 0 by up to one step before the
                // next call snaps it back.
                if (GetAnglePan() <= 0f) {
                    movingPan.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    SetDoorClosed();
                } else {
                    MovePan(1f, speed);
                    SetInactiveDoorSprite();
                }
            } else {
                if (GetAnglePan() >= 0f) {
                    movingPan.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    SetDoorClosed();
                } else {
                    MovePan(1f, speed);
                    SetInactiveDoorSprite();
                }
            }
        }

        protected override void OpenDoor(float speed) {
            // If the door did not fully open, keep rotating til its fully opened.
            if (lefty) {
                if (GetAnglePan() >= openAngle) {
                    movingPan.transform.localRotation = Quaternion.Euler(0, 0, openAngle);
                    SetDoorOpened();
                } else {
                    MovePan(-1f, speed);
                    SetActiveDoorSprite();
                }
            } else {
                if (GetAnglePan() <= openAngle) {
                    movingPan.transform.localRotation = Quaternion.Euler(0, 0, openAngle);
                    SetDoorOpened();
                } else {
                    MovePan(-1f, speed);
                    SetActiveDoorSprite();
                }
            }
        }

        private void MovePan(float direction, float speed) {
            if (lefty) {
                // For a lefty door with openAngle 90, speed 1 and deltaTime 0.02, opening
                // (direction -1) turns +1.8 degrees per call and closing turns -1.8.
                movingPan.transform.Rotate(0, 0, openAngle * speed * Time.deltaTime * direction * -1);
            } else {
                // Uses |openAngle|, so a normal door with openAngle -90 turns -1.8 degrees per
                // opening call at the same speed and deltaTime.
                movingPan.transform.Rotate(0, 0, Mathf.Abs(openAngle) * speed * Time.deltaTime * direction);
            }
            // Stores the raw direction, -1 when opening and 1 when closing, without flipping it
            // for lefty doors.
            linkerDirection = direction;
        }

        private float GetAnglePan() {
            float angle = movingPan.transform.localEulerAngles.z;
            // Maps Euler z from 0..360 to a signed value; for example, 330 becomes -30.
            if (angle > 180f) {
                angle = angle - 360f;
            }
            return angle;
        }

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

        public override float GetRotateIconSpeed() {
            return (objectState == (int)ObjectsStatesName.REWINDING_ACTIVATE ||
                                       objectState == (int)ObjectsStatesName.DESACTIVATING) ?
                closeSpeed : openSpeed;
        }
    }
}

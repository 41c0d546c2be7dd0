/*
 * Swings a child pan named "Pan" about its local z axis. Closed is 0 degrees; open is m_angle
 * degrees, negative for normal doors and positive for lefty ones. The GLDoor base calls
 * OpeningDoor or ClosingDoor with a speed. Each call turns the pan one step through MovePan, then
 * reads the signed angle back to decide when SetDoorOpened or SetDoorClosed should snap it to its
 * end.
 */
using UnityEngine;

namespace Zalriro.GameLogic.Interactive.Doors {
    public class GLRotateDoorNew : GLDoor {
        /// <summary>
        /// Kept below 180 so the open angle, read back through GetAnglePan, never wraps past ±180
        /// and flips sign.
        /// </summary>
        [Range(0, 179)]
        public float m_angle;

        public bool m_lefty;

        protected override void VGetReferences() {
            base.VGetReferences();
            m_movingPan = transform.Find("Pan").gameObject;
        }

        protected override void ClosingDoor(float speed) {
            var signPreOp = Mathf.Sign(GetAnglePan());
            MovePan(1f, speed);

            var signPostOp = Mathf.Sign(GetAnglePan());
            float angle = Mathf.Round(GetAnglePan() * 100f) / 100f;
            // A sign change means the step crossed zero, and rounding to two decimals catches a
            // landing at or near 0.
            if (signPreOp != signPostOp || angle == 0) {
                SetDoorClosed();
            }
        }

        protected override void OpeningDoor(float speed) {
            MovePan(-1f, speed);

            float angle = Mathf.Round(GetAnglePan() * 100f) / 100f;
            float absAngle = Mathf.Abs(angle);
            if (absAngle >= m_angle) {
                SetDoorOpened();
            }
        }

        private void MovePan(float direction, float speed) {
            if (m_lefty) {
                direction *= -1;
            }

            // At speed 1 the pan covers the whole m_angle over one second of fixed time steps.
            float distance = m_angle * speed * Time.fixedDeltaTime * direction;

            float angle = GetAnglePan();
            if (m_lefty) {
                var closedAngle = m_angle - angle;
                var openAngle = m_angle - angle;
                distance = Mathf.Clamp(distance, closedAngle - m_angle, openAngle);
            } else {
                // Bounds for a normal door: with m_angle 90 and the pan at -30, the step is
                // clamped to [-60, 30], so opening stops at -90 and closing stops at 0.
                distance = Mathf.Clamp(distance, Mathf.Abs(angle) - m_angle, Mathf.Abs(angle));
            }

            m_movingPan.transform.Rotate(0, 0, distance);
            linkerDirection = direction;
        }

        private float GetAnglePan() {
            return GetAngleBetween0And180(m_movingPan.transform.localEulerAngles.z);
        }

        private float GetAngleBetween0And180(float angle) {
            return angle > 180 ? angle - 360 : angle;
        }

        public override void SetDoorOpened() {
            var openAngle = m_angle;
            if (!m_lefty) {
                openAngle = m_angle * -1;
            }

            m_movingPan.transform.localRotation = Quaternion.Euler(0, 0, openAngle);
            ActionSetDoorOpened();
        }

        public override void SetDoorClosed() {
            m_movingPan.transform.localRotation = Quaternion.Euler(0, 0, 0);
            ActionSetDoorClosed();
        }

        public override float GetRotateIconSpeed() {
            return (objectState == (int)ObjectsStatesName.REWINDING_ACTIVATE
                || objectState == (int)ObjectsStatesName.DESACTIVATING)
                ? m_closeSpeed : m_openSpeed;
        }
    }
}

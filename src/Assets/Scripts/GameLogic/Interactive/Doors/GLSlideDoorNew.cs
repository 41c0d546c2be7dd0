/*
 * Slides a child pan named "Pan" along local x. The closed position is taken from where the pan
 * sits at awake, and the open position lies m_panOffset away. The GLDoor base calls OpeningDoor or
 * ClosingDoor each step, and MovePan advances the pan by a clamped amount. Once the x position,
 * rounded to three decimals, equals a stored end, the matching SetDoor method snaps the pan there
 * and runs the base action.
 */
using UnityEngine;

namespace Zalriro.GameLogic.Interactive.Doors {
    public class GLSlideDoorNew : GLDoor {

        // Door close x position
        private float m_closePosition;
        // Door open x position
        private float m_openPosition;
        // Horizontal distance door will have to move to open fully
        public float m_panOffset;

        protected override void VGetReferences() {
            base.VGetReferences();
            m_movingPan = transform.Find("Pan").gameObject;
        }

        internal override void VAwake() {
            base.VAwake();
            m_closePosition = GetPanPosition();
            // Both ends are rounded to three decimals like GetPanPosition, so the exact equality
            // checks in ClosingDoor and OpeningDoor can match.
            m_openPosition = Mathf.Round((m_closePosition + m_panOffset) * 1000f) / 1000f;
        }

        protected override void ClosingDoor(float speed) {
            MovePan(Vector3.right, speed, 0f);

            float x = GetPanPosition();
            if (x == m_closePosition) {
                SetDoorClosed();
            }
        }

        protected override void OpeningDoor(float speed) {
            MovePan(Vector3.left, speed, 0f);

            float pos = GetPanPosition();
            if (pos == m_openPosition) {
                SetDoorOpened();
            }
        }

        private float GetPanPosition() {
            return Mathf.Round(m_movingPan.transform.localPosition.x * 1000f) / 1000f;
        }

        private void MovePan(Vector3 direction, float speed, float interspeed) {
            linkerDirection = Mathf.Sign(direction.x);

            // Scaled by |m_panOffset|, so speed is the fraction of the full travel covered per
            // second.
            var distance = direction.x * Time.deltaTime * (speed * Mathf.Abs(m_panOffset));
            // Assumes a negative m_panOffset. For example, close 2 and offset -1.5 give open 0.5;
            // with the pan at 1, the step is held within [-0.5, 1], so it lands exactly on an end
            // instead of passing it.
            var x = Mathf.Clamp(distance, m_openPosition - m_movingPan.transform.localPosition.x, m_closePosition - m_movingPan.transform.localPosition.x);

            m_movingPan.transform.Translate(new Vector3(x, 0));
        }

        public override void SetDoorOpened() {
            ActionSetDoorOpened();
            m_movingPan.transform.localPosition = new Vector3(m_openPosition, m_movingPan.transform.localPosition.y, 0);
        }

        public override void SetDoorClosed() {
            ActionSetDoorClosed();
            m_movingPan.transform.localPosition = new Vector3(m_closePosition, m_movingPan.transform.localPosition.y, 0);
        }

        public override float GetRotateIconSpeed() {
            return (objectState == (int)ObjectsStatesName.DESACTIVATING
                || objectState == (int)ObjectsStatesName.REWINDING_ACTIVATE)
                ? m_closeSpeed : m_openSpeed;
        }
    }
}

/*
 * Door base that automates itself with coroutines rather than timers. Start applies the initial
 * state. AUTOMATIC closes the door and runs a loop that toggles it every delay seconds while it is
 * settled. Each Update moves the pan through the abstract OpenDoor or CloseDoor, according to the
 * state. ActionDoor does nothing until WaitStartingStates sets allowAction half a second after
 * Start. Triggers and the automatic loop are ignored before then, but the direct Action and Set
 * methods are not.
 */
using System.Collections;
using Zalriro.GameLogic.Interactive;
using UnityEngine;

namespace Zalriro.InteractiveObject {
    public abstract class GeneralDoor : TriggeredObject {
        public enum initStateEnum {
            OPEN,
            CLOSE,
            AUTOMATIC
        }

        public float openSpeed;
        public float closeSpeed;
        public float delay;
        public bool isBigDoor;

        protected bool automatic;
        protected bool allowAction;

        protected tk2dSprite tk2dSprite;
        protected GameObject movingPan;

        /// <summary>
        /// OPEN does not place the door instantly: ActionOpenDoor sets ACTIVATING, so the door
        /// animates open from wherever it sits.
        /// </summary>
        public initStateEnum initStateDoor;

        internal override void VUpdate() {
            base.VUpdate();
            CheckDoorMove();
        }

        private void CheckDoorMove() {
            switch (objectState) {
            case (int)ObjectsStatesName.ACTIVATING:
                OpenDoor(openSpeed);
                break;

            case (int)ObjectsStatesName.DESACTIVATING:
                CloseDoor(closeSpeed);
                break;

            case (int)ObjectsStatesName.REWINDING_ACTIVATE:
                CloseDoor(closeSpeed);
                break;

            case (int)ObjectsStatesName.REWINDING_DESACTIVATE:
                OpenDoor(openSpeed);
                break;
            }
        }
        /// <summary>
        /// Unity calls a method named Start as a message, whatever its access modifier.
        /// </summary>
        internal virtual void Start() {
            StartCoroutine(WaitStartingStates());

            switch (initStateDoor) {
            case initStateEnum.OPEN:
                ActionOpenDoor();
                break;

            case initStateEnum.CLOSE:
                SetDoorClosed();
                break;

            case initStateEnum.AUTOMATIC:
                SetDoorClosed();
                automatic = true;
                // StartCoroutine runs the first loop pass straight away, while allowAction is
                // still false. Example: with delay 2, the first real open happens about two
                // seconds after Start. With delay 0.2, passes keep doing nothing until the 0.5
                // second gate opens.
                StartCoroutine(AutomateDoor());
                break;

            default:
                break;
            }
        }

        private IEnumerator AutomateDoor() {
            // Ends only once automatic becomes false; a door still in motion is skipped until a
            // later pass finds it settled.
            while (automatic) {
                if (objectState == (int)ObjectsStatesName.OFF ||
                   objectState == (int)ObjectsStatesName.ON) {
                    ActionDoor();
                }
                yield return new WaitForSeconds(delay);
            }
        }

        public override void ActionTrigger() {
            // Perform trigger action, if the door is not automatic
            if (!automatic) {
                ActionDoor();
            }
        }

        /// <summary>
        /// Each trigger reverses travel. ACTIVATING or REWINDING_DESACTIVATE becomes
        /// REWINDING_ACTIVATE, which closes. DESACTIVATING or REWINDING_ACTIVATE becomes
        /// REWINDING_DESACTIVATE, which opens.
        /// </summary>
        protected void ActionDoor() {
            // Perform action based on the door state.
            if (allowAction) {
                switch (objectState) {
                case (int)ObjectsStatesName.ACTIVATING:
                case (int)ObjectsStatesName.REWINDING_DESACTIVATE:
                    ActionRewindOpen();
                    break;

                case (int)ObjectsStatesName.DESACTIVATING:
                    ActionRewindClose();
                    break;

                case (int)ObjectsStatesName.OFF:
                    ActionOpenDoor();
                    break;

                case (int)ObjectsStatesName.ON:
                    ActionCloseDoor();
                    break;

                case (int)ObjectsStatesName.REWINDING_ACTIVATE:
                    ActionRewindClose();
                    break;
                }
            }
        }

        protected void ActionOpenDoor() {
            objectState = (int)ObjectsStatesName.ACTIVATING;
            OnObjectActivating();
        }

        protected void ActionCloseDoor() {
            objectState = (int)ObjectsStatesName.DESACTIVATING;
            OnObjectDesactivating();
        }

        protected void ActionRewindClose() {
            objectState = (int)ObjectsStatesName.REWINDING_DESACTIVATE;
            OnObjectRewindingDesactivate();
        }

        protected void ActionRewindOpen() {
            objectState = (int)ObjectsStatesName.REWINDING_ACTIVATE;
            OnObjectRewindingActivate();
        }

        /// <summary>
        /// Changes only the state, linker direction and icon angle, and raises the settled event;
        /// moving the pan is left to the subclass.
        /// </summary>
        protected void SetDoorClosed() {
            objectState = (int)ObjectsStatesName.OFF;
            linkerDirection = 0;
            ResetIconAngle();
            OnObjectDesactivated();
        }

        protected void SetDoorOpened() {
            objectState = (int)ObjectsStatesName.ON;
            linkerDirection = 0;
            ResetIconAngle();
            OnObjectActivated();
        }

        protected abstract void OpenDoor(float speed);

        protected abstract void CloseDoor(float speed);

        private IEnumerator WaitStartingStates() {
            yield return new WaitForSeconds(0.5f);
            allowAction = true;
        }
    }
}

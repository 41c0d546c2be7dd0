/*
 * Base door driven by the inherited object state. Triggers, or an automatic timer, move that state
 * between OFF, ACTIVATING, ON, DESACTIVATING and the two rewinding states. Each fixed step calls
 * the subclass's OpeningDoor or ClosingDoor while the door is in motion. ActionSetDoorOpened and
 * ActionSetDoorClosed settle the state and restart the automatic timer. Start and every level
 * reload run InitDoorState, which zeroes the timers and places the door through the abstract
 * SetDoorOpened or SetDoorClosed.
 */
using Zalriro.GameLogic;
using Zalriro.GameLogic.Interactive.Doors;
using UnityEngine;

namespace Zalriro.GameLogic.Interactive {
    public abstract class GLDoor : TriggeredObject, IGLDoor {
        /// <summary>
        /// Only AUTOMATIC changes behaviour in this class: such doors ignore ActionTrigger and
        /// cycle on their own timer, while EMPTY and LINKED act the same.
        /// </summary>
        public doorTypeEnum m_doorType = doorTypeEnum.EMPTY;
        /// <summary>
        /// EMPTY leaves the current state untouched on start and on reload.
        /// </summary>
        public initStateEnum m_initState = initStateEnum.EMPTY;

        [Range(0, 10)]
        public float m_openSpeed;

        [Range(0, 10)]
        public float m_closeSpeed;

        /// <summary>
        /// Seconds an automatic door stays settled closed before it opens; m_closeDelay is the
        /// matching wait while it is open.
        /// </summary>
        [Range(0, 10)]
        public float m_openDelay;

        [Range(0, 10)]
        public float m_closeDelay;

        /// <summary>
        /// Seconds after start or reload before the automatic cycle takes any action.
        /// </summary>
        [Range(0, 30)]
        public float m_initDelay;

        public event OnDoorOpeningHandler OnDoorOpening;
        public event OnDoorClosingHandler OnDoorClosing;
        public event OnDoorOpenedHandler OnDoorOpened;
        public event OnDoorClosedHandler OnDoorClosed;

        protected GameObject m_movingPan;

        /// <summary>
        /// Counts time since the door last settled, because ActionSetDoorOpened and
        /// ActionSetDoorClosed zero it; it also keeps growing while the door moves.
        /// </summary>
        private float m_automaticTimer;
        private float m_initTimer;
        /// <summary>
        /// Lets the first automatic check act at once, whatever the open and close delays are.
        /// </summary>
        private bool m_firstAction;

        public GameObject MovingPan {
            get {
                return m_movingPan;
            }
        }
        public enum doorTypeEnum {
            EMPTY, AUTOMATIC, LINKED
        }

        public enum initStateEnum {
            EMPTY, OPEN, CLOSE
        }

        internal override void VAwake() {
            base.VAwake();
            GLLevelStates.instance.OnLevelStateChanged += (LevelState state) => {
                if (state == LevelState.Reloaded) {
                    InitDoorState();
                }
            };
        }

        internal override void VStart() {
            base.VStart();
            InitDoorState();
        }

        /// <summary>
        /// Time.deltaTime read inside FixedUpdate gives the fixed step, so both timers advance by
        /// that amount each call.
        /// </summary>
        internal override void VFixedUpdate() {
            base.VFixedUpdate();
            CheckDoorMove();
            CheckAutomatic();
        }

        private void InitDoorState() {
            m_initTimer = 0;
            m_automaticTimer = 0;
            // Restoring the flag means that after a reload the automatic door acts immediately
            // once m_initDelay has passed again.
            m_firstAction = true;

            switch (m_initState) {
                case initStateEnum.OPEN:
                    SetDoorOpened();
                    break;

                case initStateEnum.CLOSE:
                    SetDoorClosed();
                    break;
            }
        }

        private void CheckAutomatic() {
            // Checking if this door is "Automatic".
            if (m_doorType.Equals(doorTypeEnum.AUTOMATIC)) {
                m_automaticTimer += Time.deltaTime;
                m_initTimer += Time.deltaTime;

                // Example: with m_initDelay 2, no automatic action runs during the first two
                // seconds, and after that ActionAutomatic runs on every fixed step.
                if (m_initTimer >= m_initDelay) {
                    ActionAutomatic();
                }
            }
        }

        /// <summary>
        /// Trace: init CLOSE, m_openDelay 3, m_closeDelay 1. The first call finds OFF with
        /// m_firstAction set and opens at once. The door then moves until the subclass settles it
        /// ON, which zeroes the timer, and it closes one second later. The flag is cleared even
        /// when the door is still moving.
        /// </summary>
        private void ActionAutomatic() {
            if (objectState == (int)ObjectsStatesName.OFF) {
                if (m_automaticTimer >= m_openDelay || m_firstAction) {
                    ActionOpenDoor();
                }
            } else if (objectState == (int)ObjectsStatesName.ON) {
                if (m_automaticTimer >= m_closeDelay || m_firstAction) {
                    ActionCloseDoor();
                }
            }

            m_firstAction = false;
        }

        /// <summary>
        /// Both states that travel toward open share the open speed, and both that travel toward
        /// closed share the close speed.
        /// </summary>
        private void CheckDoorMove() {
            switch (objectState) {
                case (int)ObjectsStatesName.ACTIVATING:
                case (int)ObjectsStatesName.REWINDING_DESACTIVATE:
                    OpeningDoor(m_openSpeed);
                    break;

                case (int)ObjectsStatesName.DESACTIVATING:
                case (int)ObjectsStatesName.REWINDING_ACTIVATE:
                    ClosingDoor(m_closeSpeed);
                    break;
            }
        }

        public override void ActionTrigger() {
            // Perform trigger action, if the door is not "Automatic".
            if (!m_doorType.Equals(doorTypeEnum.AUTOMATIC)) {
                ActionDoor();
            }
        }

        /// <summary>
        /// Each trigger reverses a door in motion. Triggering during ACTIVATING gives
        /// REWINDING_ACTIVATE, which CheckDoorMove closes; triggering again gives
        /// REWINDING_DESACTIVATE, which opens. A settled door simply starts moving the other way.
        /// </summary>
        protected void ActionDoor() {
            switch (objectState) {
                case (int)ObjectsStatesName.ACTIVATING:
                case (int)ObjectsStatesName.REWINDING_DESACTIVATE:
                    ActionRewindOpen();
                    break;

                case (int)ObjectsStatesName.DESACTIVATING:
                case (int)ObjectsStatesName.REWINDING_ACTIVATE:
                    ActionRewindClose();
                    break;

                case (int)ObjectsStatesName.OFF:
                    ActionOpenDoor();
                    break;

                case (int)ObjectsStatesName.ON:
                    ActionCloseDoor();
                    break;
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
        /// Clears the inherited linker direction and icon angle, and zeroes the automatic timer so
        /// the next automatic open waits the full m_openDelay.
        /// </summary>
        protected void ActionSetDoorClosed() {
            objectState = (int)ObjectsStatesName.OFF;
            linkerDirection = 0;
            m_automaticTimer = 0f;
            ResetIconAngle();
            OnObjectDesactivated();
        }

        protected void ActionSetDoorOpened() {
            objectState = (int)ObjectsStatesName.ON;
            linkerDirection = 0;
            m_automaticTimer = 0f;
            ResetIconAngle();
            OnObjectActivated();
        }

        /// <summary>
        /// Called on every fixed step while the door moves, with the configured speed.
        /// </summary>
        protected abstract void ClosingDoor(float speed);

        protected abstract void OpeningDoor(float speed);

        /// <summary>
        /// Places the door at once; InitDoorState uses it to set the starting position.
        /// </summary>
        public abstract void SetDoorClosed();

        public abstract void SetDoorOpened();
    }
}

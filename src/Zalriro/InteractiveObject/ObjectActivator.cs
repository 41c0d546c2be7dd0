/*
 * Hides a target object at start and shows it the first time anything enters this object's 2D
 * trigger. On showing, it sends the target an OnActivation message and restarts the animation of a
 * "Warning Cloud" child from frame 0, if that child exists. A level reload hides the target again
 * one frame later, so the next trigger entry reveals it afresh.
 */
using System.Collections;
using Zalriro.GameLogic;
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.InteractiveObject {
    public class ObjectActivator : GameBehaviour {

        public GameObject objectToActivate;

        internal override void VAwake() {
            base.VAwake();
            GLLevelStates.instance.OnLevelStateChanged += OnLevelStateChanged;
        }

        internal override void VStart() {
            base.VStart();
            // The target must be assigned, because this call has no null check.
            objectToActivate.SetActive(false);
        }

        private void ActiveObject() {
            // Checking activeSelf makes re-entering the trigger while the target is shown do
            // nothing.
            if (objectToActivate != null && objectToActivate.activeSelf == false) {
                objectToActivate.SetActive(true);
                // DontRequireReceiver lets targets without an OnActivation method be shown without
                // an error.
                objectToActivate.SendMessage("OnActivation", SendMessageOptions.DontRequireReceiver);
                var animator = GetWarningCloud();
                if (animator != null) {
                    animator.SetFrame(0);
                    animator.Play();
                }
            }
        }

        private IEnumerator ResetState() {
            // Waits one frame before hiding the target.
            yield return 0;
            if (objectToActivate != null) {
                objectToActivate.SetActive(false);
            }
        }

        private tk2dSpriteAnimator GetWarningCloud() {
            // A plain name makes the lookup check only direct children of the target.
            var transform = objectToActivate.transform.FindChild("Warning Cloud");
            if (transform != null) {
                var animator = transform.GetComponent<tk2dSpriteAnimator>();
                if (animator != null) {
                    animator.SetFrame(0);
                    return animator;
                }
            }

            return null;
        }

        private void OnLevelStateChanged(LevelState state) {
            switch (state) {
            case LevelState.Reloaded: StartCoroutine(ResetState()); break;
            }
        }

        private void OnTriggerEnter2D(Collider2D collider) {
            ActiveObject();
        }
    }
}

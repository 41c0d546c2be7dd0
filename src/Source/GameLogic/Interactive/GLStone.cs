/*
 * Snaps a physics stone back to the position and rotation it had at Awake whenever the level
 * reports a reload. It also makes the body dynamic again, with gravity scale 1.
 */
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.GameLogic.Interactive {

    public class GLStone : PausableBehaviour {
        private Vector3 _position;
        private Quaternion _rotation;
        private Rigidbody2D _body;

        internal override void VAwake() {
            base.VAwake();
            _position = transform.position;
            _rotation = transform.rotation;
            _body = GetComponent<Rigidbody2D>();
            GLLevelStates.instance.OnLevelStateChanged += OnLevelStateChanged;
        }

        private void ResetState() {
            transform.position = _position;
            transform.rotation = _rotation;
            _body.isKinematic = false;
            _body.gravityScale = 1;
            // Zeroing both velocities keeps the stone from carrying its motion from before the
            // reload into the restored pose.
            _body.velocity = Vector2.zero;
            _body.angularVelocity = 0f;
        }

        private void OnLevelStateChanged(LevelState state) {
            switch (state) {
            case LevelState.Reloaded: ResetState(); break;
            }
        }
    }
}

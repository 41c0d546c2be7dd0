/*
 * Deactivates any GameObject on the player layer that collides with this one, which removes it
 * from the scene.
 */
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.InteractiveObject {
    public class ObjectDeactivator : GameBehaviour {

        private void OnCollisionEnter2D(Collision2D collider) {
            if (collider.gameObject.layer == (int)ObjectLayer.LAYER_PLAYER) {
                collider.gameObject.SetActive(false);
            }
        }
    }
}

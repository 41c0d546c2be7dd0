/*
 * Switches off this object's 2D collider at start, while the object itself stays active.
 */
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.InteractiveObject {
    public class ColliderDeactivator : GameBehaviour {
        internal override void VStart() {
            base.VStart();
            Collider2D collider = GetComponent<Collider2D>();
            collider.enabled = false;
        }
    }
}

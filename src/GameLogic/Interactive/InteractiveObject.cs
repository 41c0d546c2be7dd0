/*
 * Base for interactive objects: holds an integer state for subclasses and caches this object's
 * Animator when references are gathered.
 */
using Lib.GameEngine.States;
using UnityEngine;

namespace Zalriro.GameLogic.Interactive {
    public abstract class InteractiveObject : PausableBehaviour {
        protected int objectState;
        protected Animator animator;

        protected override void VGetReferences() {
            base.VGetReferences();
            animator = GetComponent<Animator>();
        }
    }
}

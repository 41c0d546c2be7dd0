/*
 * Turns physics contacts into collection events: trigger entries and collision enters and stays
 * all go through ContactHandler, which looks for a Collectable on the touched object or its
 * parents and raises OnObjectCollected with a flag that is true only for solid collisions.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Lib.InGame.Collectables;

namespace Zalriro.GameLogic {

    // GLCollector is a collider that detects collectable.
    public class GLCollector : GameBehaviour {
        public delegate void OnObjectCollectedHandler (Collectable objectCollected, bool collision);

        public event OnObjectCollectedHandler OnObjectCollected;

        public float SizeMultiplier {
            set {
                Collider2D collider = GetComponent<Collider2D>();

                // Scales the current size, so repeated sets compound: a radius of 2 set with 1.5
                // becomes 3, then 4.5; other collider types are left unchanged.
                if (collider is CircleCollider2D) {
                    ((CircleCollider2D)collider).radius *= value;
                } else if (collider is BoxCollider2D) {
                    ((BoxCollider2D)collider).size *= value;
                }
            }
        }

		private void OnTriggerEnter2D( Collider2D collider )
		{
			ContactHandler( collider.gameObject, false );
		}
		
		private void OnCollisionEnter2D( Collision2D collision )
		{
			ContactHandler( collision.gameObject, true );
		}

		private void OnCollisionStay2D( Collision2D collision )
		{
			// Runs on every physics step while the contact lasts, so subscribers can receive the
			// same collectable many times.
			ContactHandler( collision.gameObject, true );
		}
		
		private void ContactHandler( GameObject potentialCollectable, bool collision = false )
        {
			Collectable collectable = potentialCollectable.GetComponentInParent<Collectable>();

			if( collectable != null && OnObjectCollected != null )
				OnObjectCollected( collectable, collision );
		}

	}
}

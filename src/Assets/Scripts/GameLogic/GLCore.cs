/*
 * Adjusts the attached 2D collider in response to GLHero.instance events and turns physics
 * contacts into two events. VStart subscribes to the state-changed, powerup-consumed and
 * powerup-ended events. RUNNING makes the collider a trigger, and STOPPED or FALLING makes it
 * solid. The BONUS_DIGGINGINFINITE powerup swaps in a low-friction material until it ends. Trigger
 * enter, trigger stay and collision enter all feed ContactHandler, which raises OnEndReached for
 * layer 19 and OnImpact otherwise.
 */
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameLogic {
    // GLCore is attached to the hero. It manages only the hero interactions.
    public class GLCore : GameBehaviour {
        public delegate void OnEndReachedHandler ();
        /// <summary>
        /// Subscribers get a null collision when the contact came from a trigger callback, because
        /// triggers carry no contact data.
        /// </summary>
        public delegate void OnImpactHandler (GameObject gO, Collision2D collision);

        public event OnEndReachedHandler OnEndReached;
        public event OnImpactHandler OnImpact;

        internal override void VStart() {
            // These subscriptions are made in VStart, so GLHero.instance must already be assigned
            // when VStart runs.
            GLHero.instance.OnPlayerStateChanged += OnPlayerStateChanged;
            GLHero.instance.OnPowerupConsummed += OnPowerupConsummed;
            GLHero.instance.OnPowerupEnded += OnPowerupEnded;
        }

        private void OnPlayerStateChanged( HeroState state )
        {
            // Any state not listed here leaves isTrigger as it was.
            switch( state )
            {
                case HeroState.RUNNING:
                    // As a trigger, the collider reports through the OnTrigger callbacks instead
                    // of OnCollisionEnter2D and is not pushed by other colliders.
                    GetComponent<Collider2D>().isTrigger = true;
                    break;
                case HeroState.STOPPED:
                case HeroState.FALLING:
                    GetComponent<Collider2D>().isTrigger = false;
                    break;
            }
        }

        private void OnPowerupConsummed(int powerupIndex, bool hasCooldown, bool reset) {
            if (powerupIndex.Equals(GLConstants.BONUS_DIGGINGINFINITE)) {
                // A new material instance is built on each call: friction 0.01 here, and 0.4 is
                // restored in OnPowerupEnded.
                PhysicsMaterial2D frictionMaterial = new PhysicsMaterial2D();
                frictionMaterial.friction = 0.01f;
                GetComponent<Collider2D>().sharedMaterial = frictionMaterial;
                // The collider is disabled and re-enabled right after the swap so the physics
                // engine picks up the new material.
                GetComponent<Collider2D>().enabled = false;
                GetComponent<Collider2D>().enabled = true;
            }
        }

        private void OnPowerupEnded(int powerupIndex) {
            if (powerupIndex.Equals(GLConstants.BONUS_DIGGINGINFINITE)) {
                PhysicsMaterial2D normalMaterial = new PhysicsMaterial2D();
                normalMaterial.friction = 0.4f;
                GetComponent<Collider2D>().sharedMaterial = normalMaterial;
                GetComponent<Collider2D>().enabled = false;
                GetComponent<Collider2D>().enabled = true;
            }
        }

        private void OnTriggerEnter2D( Collider2D collider )
        {
            ContactHandler(collider.gameObject, null);
        }

        private void OnTriggerStay2D( Collider2D collider )
        {
            // Stay fires on each physics step while the overlap lasts, so one contact can raise
            // its event many times.
            ContactHandler(collider.gameObject, null);
        }

        private void OnCollisionEnter2D( Collision2D collision )
        {
            ContactHandler(collision.gameObject, collision);
        }

        private void ContactHandler(GameObject gO, Collision2D collision)
        {
            // Both events are null-checked because raising an event that has no subscribers would
            // throw.
            if ( gO.gameObject.layer == 19 && OnEndReached != null)
            {
                OnEndReached();
            }
            else if (OnImpact != null)
            {
                OnImpact(gO, collision);
            }
        }
    }
}

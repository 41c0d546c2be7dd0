/*
 * Reports loss of contact by timeout: OnTriggerStay2D refreshes a timestamp on every physics step
 * while something overlaps, and VFixedUpdate fires OnLoseTerrainContact once when more than 0.1
 * seconds pass without a refresh.
 */
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameLogic {

    // GLBordersChecker fires OnLoseTerrainContact when nothing has touched it for a short while.
    public class GLBordersChecker : GameBehaviour
    {
        public delegate void OnLoseTerrainContactHandler ();

        private const float IDLE_TIME = 0.1f;

        public event OnLoseTerrainContactHandler OnLoseTerrainContact;

        public bool touching = false;

        private float lastTouch = 0;

        internal override void VAwake ()
        {
			base.VAwake();
            lastTouch = Time.time;
		} 

        protected override void VGetReferences ()
        {
        }

        internal override void VFixedUpdate ()
        {
            if( Time.time - lastTouch > IDLE_TIME && OnLoseTerrainContact != null && touching )
            {
                OnLoseTerrainContact();
                // Cleared so the event fires once per loss; while nobody subscribes, touching
                // stays true and the event fires as soon as a subscriber exists.
                touching = false;
            }
        }

        private void OnTriggerStay2D (Collider2D collider)
        {
            touching = true;
            lastTouch = Time.time;
        }
    }
}

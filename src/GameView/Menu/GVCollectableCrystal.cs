/*
 * A tappable crystal that starts its idle animation after a random delay. It is collected when the
 * first touch lands within 0.5 world units of it: it plays the collect animation, loses its
 * collider and raises Collected. ACT_Collect leads to the same collection, and the _collected flag
 * turns every later attempt into a no-op.
 */
using UnityEngine;
using System;
using Lib.GameEngine.States;
using Lib.Utils.Timer;

namespace Zalriro.GameView.Menu
{
	public class GVCollectableCrystal : GameBehaviour
	{
		private const float radius = 0.5f;

        private const float minTimeBeforeStart = 0f;
        private const float maxTimeBeforeStart = 2f;

        public Animator _animator;

        private bool _collected;


        public event EventHandler Collected;

        internal override void VAwake()
        {
            base.VAwake();
            _collected = false;
        }

        internal override void VStart()
        {
            base.VStart();

			// Random.Range with float bounds picks a delay anywhere from 0 to 2 seconds.
			TimerUtil.instance.CreateDelay(UnityEngine.Random.Range(minTimeBeforeStart, maxTimeBeforeStart), delegate {
                 _animator.SetTrigger("Started");
             });
        }

        internal override void VUpdate()
        {
            base.VUpdate();

			if(_collected)
				return;
			
			if (Input.touchCount > 0)
			{
				Vector3 touchPosition = Input.GetTouch(0).position;
				// ScreenToWorldPoint reads z as the distance from the camera, which puts the touch
				// 10 units in front of it. The distance below includes depth, so the crystal must
				// lie near that plane to be hit.
				touchPosition.z = 10f;

                Vector3 position = UnityEngine.Camera.main.ScreenToWorldPoint(touchPosition);

				Vector3 objectPosition = transform.position;

				if ((objectPosition - position).magnitude <= GVCollectableCrystal.radius)
				{

					OnCollected();
				}

			}

        }

        private void ACT_Collect()
        {
            OnCollected();
        }

        private void OnCollected()
        {
			if (_collected)
				return;
			
			_collected = true;
            _animator.SetTrigger("Collected");
            GameObject.Destroy(GetComponent<Collider>());

            if (Collected != null)
                Collected(this, EventArgs.Empty);
        }
		

	}

}

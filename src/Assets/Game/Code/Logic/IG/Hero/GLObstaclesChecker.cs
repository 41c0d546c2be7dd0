/*
 * Reports obstacles this object touches: trigger and collision callbacks, both enter and stay,
 * pass the other object to ContactHandler. It raises OnObstacleTouched only when that object has a
 * GLObstacle, so a held contact raises it on every physics step.
 */
using UnityEngine;

using Lib.GameEngine.States;

namespace Zalriro.GameLogic
{
	public class GLObstaclesChecker : GameBehaviour
	{
		public delegate void OnObstacleTouchedHandler(GLObstacle obstacle);
		public event OnObstacleTouchedHandler OnObstacleTouched;

		void OnTriggerEnter2D(Collider2D collider)
		{
			ContactHandler(collider.gameObject);
		}
			
		void OnCollisionEnter2D(Collision2D collision)
		{
			ContactHandler(collision.gameObject);
		}

		void OnTriggerStay2D(Collider2D collider)
		{
			ContactHandler(collider.gameObject);
		}

		void OnCollisionStay2D(Collision2D collision)
		{
			ContactHandler(collision.gameObject);
		}

		void ContactHandler(GameObject gO)
		{
			GLObstacle obstacle = gO.GetComponent<GLObstacle>();

			if (obstacle != null && OnObstacleTouched != null) 
			{
				OnObstacleTouched(obstacle);
			}
		}
	}
}

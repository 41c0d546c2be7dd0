/*
 * Tracks the touches that began on this object's 2D collider and turns them into one click and one
 * release. VOnClick fires when the first finger lands, and VOnRelease fires when the last tracked
 * finger ends or is cancelled. Subclasses can override the check, the hit test and the callbacks.
 */
using UnityEngine;
using Lib.GameEngine.States;
using System.Collections.Generic;

namespace Lib.GameEngine.Inputs.Interactions
{
	public class Clickable : GameBehaviour
	{
		public List<int> Touches
		{
			get;
			private set;
		}

		public bool Clicked
		{
			get; 
			private set;
		}

		/// <summary>
		/// Handles components when this game object Awake is called
		/// </summary>
		internal override void VAwake ()
		{
			base.VAwake();
			this.Touches = new List<int>();
			this.Clicked = false;
		}

		internal override void VUpdate()
		{
			base.VUpdate ();
			VCheckInput();
		}

		protected virtual void VCheckInput()
		{
			foreach(Touch touch in Input.touches)
			{
				switch (touch.phase) {
					case TouchPhase.Began : 
					{
						// Example: finger 0 lands, the list is empty, so click fires and 0 is
						// added. Finger 1 then lands without a click, and the list is 0,1. Lifting
						// 1 leaves 0; lifting 0 empties the list and fires release.
						if(VRayCast(touch.position))
						{
							if(this.Touches.Count==0)
								VOnClick();
							this.Touches.Add(touch.fingerId);
						}
						break;
					}
					case TouchPhase.Canceled :
					case TouchPhase.Ended :
					{
						// Remove returns false for fingers that began elsewhere, so their end
						// never triggers a release.
						if(this.Touches.Remove(touch.fingerId) 
						   && this.Touches.Count==0)
							VOnRelease();
						break;
					}
				}
			}
		}

		public Vector3 GetCurrentTouchPosition()
		{
			foreach(Touch touch in Input.touches)
			{
				if(touch.fingerId == this.Touches[0])
				{
					return touch.position;
				}else continue;
			}

			return new Vector3(-1, -1, -1);
		}
		
		protected virtual bool VRayCast(Vector2 onScreenPosition)
		{
			//http://stackoverflow.com/questions/16698793/why-does-physics2d-overlappoint-not-detect-colliders-with-rigidbody2d
			RaycastHit2D h = Physics2D.Raycast( Camera.main.ScreenToWorldPoint(onScreenPosition), Vector2.zero);

			// A zero-direction ray tests only the point under the touch. The hit counts only if
			// its collider belongs to this game object.
			return h.collider != null && h.collider.gameObject.GetInstanceID().Equals(gameObject.GetInstanceID());
		}

		public delegate void EventHandler ();
		public event EventHandler OnClickEvent;
		protected virtual void VOnClick()
		{
			if(OnClickEvent != null)
			{
				OnClickEvent();
			}
		}
		
		public event EventHandler OnReleaseEvent;
		protected virtual void VOnRelease()
		{
			if(OnReleaseEvent != null)
			{
				OnReleaseEvent();
			}
		}
	}
}

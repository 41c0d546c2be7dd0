/*
 * Input behaviour with a per-frame mouse check. RayCast casts a main-camera ray through a screen
 * point, within the far clip plane, and returns the tk2dUIItem on the first 3D collider hit, or
 * null on a miss.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Lib.Utils;

namespace Lib.GameEngine.Inputs
{
	public class InputManager : GameBehaviour, IInputManager
	{
		internal override void VUpdate ()
		{
			if (Input.GetMouseButtonDown (0)) {
			}
		}
		
		private tk2dUIItem RayCast(Vector2 screenPos)
		{
			Ray ray             = Camera.main.ScreenPointToRay(screenPos);
			RaycastHit hitInfo;
			if(Physics.Raycast(ray, out hitInfo, Camera.main.farClipPlane))
			{
				return hitInfo.collider.GetComponent<tk2dUIItem>();
			}
			
			return null;
		}
	}
}

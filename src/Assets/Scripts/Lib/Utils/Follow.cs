/*
 * Each frame, snaps this object to the target's position plus the fixed offsets, without
 * smoothing.
 */
using UnityEngine;

namespace Lib.InGame.Utils
{
	public class Follow : MonoBehaviour
	{
		public GameObject target;

		public float xOffset;
		public float yOffset;
		public float zOffset;

		private void Update() 
		{
			transform.position = target.transform.position + new Vector3(xOffset, yOffset, zOffset);
		}
	}
}

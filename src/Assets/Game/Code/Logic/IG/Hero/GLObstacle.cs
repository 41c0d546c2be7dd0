/*
 * Marks a GameObject as an obstacle; the component holds no data or behaviour.
 */
using UnityEngine;

namespace Zalriro.GameLogic
{
	public class GLObstacle : MonoBehaviour
	{
	}
}

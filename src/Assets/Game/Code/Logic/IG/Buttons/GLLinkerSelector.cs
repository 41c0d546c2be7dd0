/*
 * An empty Unity component with no fields or behaviour of its own.
 */
using UnityEngine;
using Lib.GameEngine.States;

namespace Zalriro.GameLogic.Interactive.Button
{
	public class GLLinkerSelector : MonoBehaviour
	{
	}
}

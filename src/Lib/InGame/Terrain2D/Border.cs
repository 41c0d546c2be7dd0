/*
 * Holds the integer X and Y indices of a cell on a border object.
 */
using UnityEngine;

namespace Lib.InGame.Terrain2D
{
	public class Border : MonoBehaviour
	{
		public int cellX;
		public int cellY;
	}
}

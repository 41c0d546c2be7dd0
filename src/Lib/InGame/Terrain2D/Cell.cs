using UnityEngine;

namespace Lib.InGame.Terrain2D
{
	public class Cell
	{
		public Vector2 pos;				// position of cell [x,y]
		public int indexX; 				// [x]
		public int indexY;				// [y]
		
		public float CentralValue {
			get {
				// Average of the four values. Example: 0, 1, 1, 0 gives 0.5; inputs in [0, 1] give
				// a result in [0, 1].
				return (values[0] + values[1] + values[2] + values[3]) / 4;
			}
			private set {
				CentralValue = CentralValue;
			}
		}
		// center of cell
		public Contour[] parts;			// container for [2] lines <Contour>
		public float[] values;			// value of point of cell, from level [0 - 1]

		public GameObject gO;			// GameObject representing cell (maybe not necessary)
		public Mesh mesh;
		
		public Cell ()
		{
			// Both arrays are sized up front, but the Contour slots stay null until filled.
			values = new float[4];		// [0,1,2,3]
			parts = new Contour[2];
		}
	}	
}

using UnityEngine;

namespace Lib.InGame.Terrain2D
{
	public class Contour
	{
		public Vector2 p1;				// start point
		public Vector2 p2;				// end point
		public bool active;				// true if existing - the collider is not active in game
		public GameObject gO;			// Container for GameObject to keep reference
	
		public Contour()
		{
			active = false;
			p1 = new Vector2(0f, 0f);
			p2 = new Vector2(0f, 0f);
			gO = null;
		}
		
		public float Angle() {			// dont forget to calculate with only [x,y] in vector, not [z]
			float dx = (p2.x - p1.x);
			float dy = (p2.y - p1.y);
			// Gives degrees in (-90, 90); a segment and its reverse give the same angle because
			// only dy/dx is used.
			return (Mathf.Atan(dy/dx)) * 180 / Mathf.PI;
		}
	}
}

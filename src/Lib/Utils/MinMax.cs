/*
 * Plain pair of float bounds; nothing enforces min not exceeding max.
 */
using UnityEngine;

public struct MinMax {
	
	public float min;
	public float max;
	
	public MinMax(float min, float max) {
		this.min = min;
		this.max = max;
	}
}

/*
 * Draws a predicted bounce path for this object's Rigidbody2D as editor gizmos. Starting at
 * position, each segment raycasts one velocity-length step ahead. A hit on the Fixed layer
 * reflects the velocity off the hit normal and moves the point to the hit centroid. hitObject
 * exposes the last such collider from the latest pass.
 */
using UnityEngine;

public class TrajectorySimulation : MonoBehaviour {
	public Transform position;

	private Collider2D _hitObject;

	public Collider2D hitObject {
		get {
			return _hitObject;
		}
	}

	public int segmentCount = 10;
	public float segmentScale = 1f;
	
	void OnDrawGizmos() {
		simulatePath();
	}

	void simulatePath() {
		// segmentCount must be at least 1, because segments[0] is written unconditionally.
		Vector3[] segments = new Vector3[segmentCount];
		segments[0] = position.position;
		var velocity = GetComponent<Rigidbody2D>().velocity;
		if (velocity == Vector2.zero)
			velocity = new Vector2(2, 3); 
		_hitObject = null;
		var lastCentoid = Vector2.zero;
		for(int i=1; i < segmentCount; i++) {
			var hitObj = Physics2D.Raycast(segments[i-1], velocity, velocity.magnitude);
			// A hit at the same centroid as the previous step is ignored, which stops one surface
			// from reflecting the path again and again. A miss resets lastCentoid to zero.
			if(hitObj.collider != null &&
			   lastCentoid != hitObj.centroid && 
			   hitObj.collider.gameObject.layer == LayerMask.NameToLayer("Fixed")) {
				_hitObject = hitObj.collider;
				lastCentoid = hitObj.centroid;
				Gizmos.color = Color.red;
				Gizmos.DrawSphere(hitObj.centroid, 0.5f);

				Debug.Log(hitObj.collider.gameObject.name, hitObj.collider.gameObject);

				velocity = Vector3.Reflect(velocity, hitObj.normal);
				segments[i] = (Vector3)hitObj.centroid;
			} else {
				segments[i] = segments[i-1] + (Vector3)velocity;
				lastCentoid = Vector2.zero;
			}
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(segments[i], 0.25f);
			Debug.DrawLine(segments[i-1], segments[i], Color.yellow);
		}
	}
}

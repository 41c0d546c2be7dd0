/*
 * Relays this object's 2D physics callbacks to subscribers: collision enter, trigger enter and
 * trigger stay each raise their own event with the argument Unity passes. Nothing is raised while
 * an event has no handler.
 */
using UnityEngine;
using Lib.GameEngine.States;

public class CollisionTransmitter : GameBehaviour {
	public delegate void OnCollisionDetected(Collision2D collision);
	public event OnCollisionDetected CollisionDetected;

	public delegate void OnTriggerDetected(Collider2D collider);
	public event OnTriggerDetected TriggerDetected;

	public delegate void OnTriggerStay(Collider2D collider);
	public event OnTriggerStay TriggerStay;

	private BoxCollider2D boxCollider;

	private void Awake () 
	{
		boxCollider = GetComponent<BoxCollider2D>();
	}

	private void OnCollisionEnter2D(Collision2D collision) 
	{
		// Raising an event with no subscribers would throw a NullReferenceException.
		if (CollisionDetected != null) 
		{
			CollisionDetected(collision);
		}
	}

	private void OnTriggerEnter2D(Collider2D collider) 
	{
		if (TriggerDetected != null) 
		{
			TriggerDetected(collider);
		}
	}


	private void OnTriggerStay2D(Collider2D collider) 
	{
		if (TriggerStay != null) 
		{
			TriggerStay(collider);
		}
	}
}

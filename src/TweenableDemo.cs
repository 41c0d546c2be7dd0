/*
 * Shows Tweenable in use: on start it takes the Tweenable on the same object, listens for
 * completions and runs two 5-second tweens, one moving the object up 8 units with a bounce and one
 * turning it to 90° on z with an exponential ease. On-screen buttons then stop, pause, resume or
 * rewind all tweens or only the "position" one.
 */
using UnityEngine;
using Lib.InGame.FX.Tween;

public class TweenableDemo : MonoBehaviour {

	private Tweenable tn;

	internal void Start () 
	{
		tn = GetComponent<Tweenable>();
		tn.OnTweenCompleted += OnTweenCompleted;

		Vector3 from = transform.position;
		Vector3 to = from + (Vector3.up * 8f);
		
		Vector3 angleFrom = transform.eulerAngles;
		Vector3 angleTo = new Vector3(0f, 0f, 90f);
		
		// Passing tn.Position as the Apply delegate makes each frame write transform.position
		// directly.
		tn.Animate("position", tn.Position, from, to, 5f, Tweenable.EaseOutBounce);
		tn.Animate("rotation", tn.Rotation, angleFrom, angleTo, 5f, Tweenable.EaseInExpo);
	}

	private void OnGUI () 
	{
		if (GUI.Button(new Rect(20f, 40f, 80f, 20f), "Stop all")) 
		{
			tn.Stop();
		}
		
		if (GUI.Button(new Rect(20f, 80f, 80f, 20f), "Pause all")) 
		{
			tn.Pause();
		}
		
		if (GUI.Button(new Rect(20f, 120f, 80f, 20f), "Resume all")) 
		{
			tn.Resume();
		}
		
		if (GUI.Button(new Rect(20f, 160f, 80f, 20f), "Rewind all")) 
		{
			tn.Rewind();
		}


		if (GUI.Button(new Rect(120f, 80f, 80f, 20f), "Pause 1")) 
		{
			tn.Pause("position");
		}
		
		if (GUI.Button(new Rect(120f, 120f, 80f, 20f), "Resume 1")) 
		{
			tn.Resume("position");
		}

		if (GUI.Button(new Rect(120f, 40f, 80f, 20f), "Stop 1")) 
		{
			tn.Stop("position");
		}

		if (GUI.Button(new Rect(120f, 160f, 80f, 20f), "Rewind 1")) 
		{
			tn.Rewind("position");
		}
	}

	/// <summary>
	/// Called for natural ends, for Stop and for rewinds reaching their start.
	/// </summary>
	private void OnTweenCompleted (string key) {
		Debug.Log(key + " tween ended.");
	}
}

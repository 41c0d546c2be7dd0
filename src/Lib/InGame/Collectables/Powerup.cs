/*
 * Abstract timed power-up that runs a per-frame coroutine and drives it with its own clock, so
 * pausing freezes its remaining time. VPlay with a duration starts VBonusCycle, which calls VApply
 * each frame, raises OnCooldown at each whole second elapsed and calls VEnd when time runs out or
 * active is cleared. GameManager pause maps to VStandby and resume to VWakeup, which set the
 * clock's rate to 0 or 1.
 */
using System.Collections;
using Lib.GameEngine.States;
using UnityEngine;

namespace Lib.InGame.Collectables {
public abstract class Powerup : PausableBehaviour {

	public delegate void OnBonusEndedHandler(int bonusIndex);
	public event OnBonusEndedHandler OnBonusEnded;

	// Used to broadcast the cooldown of the powerup.
	public delegate void OnCooldownHandler(int bonusIndex, int second);
	public event OnCooldownHandler OnCooldown;
	
	public bool active { get; protected set; }
	protected int index;
	/// <summary>
	/// it is the scaled clock, t0 the start time, tx the elapsed time clamped to [0, tt], tt the
	/// duration and ts the clock rate.
	/// </summary>
	protected float it;
	protected float t0, tx, tt, ts;
	protected int cooldown;

	internal override void VPause() {
		VStandby();
	}

	internal override void VResume() {
		VWakeup();
	}

	public virtual void VPlay () {
		active = true;
	}

	public virtual void VPlay (float duration) {
		this.tt = duration;
		this.ts = 1f;
		this.it = Time.time;
		
		cooldown = Mathf.CeilToInt(tt);
		RaiseCooldown(index, cooldown);
		
		active = true;
		StartCoroutine(VBonusCycle());
	}

	internal virtual IEnumerator VBonusCycle () {
		this.t0 = Time.time;
		tx = 0;
		while ((tx < tt) && active) {
			tx = Mathf.Clamp(it - t0, 0, tt);
			
			// With tt=3.5 the countdown starts at 4. At tx=0.9, 4-0 is not below 4; at tx=1.0,
			// 4-1=3 is below 4, so the countdown drops to 3 and is broadcast.
			if(Mathf.CeilToInt(tt) - Mathf.FloorToInt(tx) < cooldown) {
				cooldown -= 1;
				RaiseCooldown(index, cooldown);
			}
			
			VApply();
			// The clock advances by scaled frame time, so ts=0 holds tx still while VApply keeps
			// running.
			this.it += Time.deltaTime * ts;
			yield return 0;
		}
		VEnd();
	}

	protected virtual void VApply () {
	}

	public virtual void VStandby() {
		this.ts = 0f;
	}
	
	public virtual void VWakeup() {
	    this.ts = 1f;
	}

	public virtual void VStop () {
		active = false;
		// Stopping the coroutine prevents its own VEnd call, so VEnd runs once, here.
		StopAllCoroutines();
		VEnd();
	}

	/// <summary>
	/// Restarts the countdown in place without starting another coroutine.
	/// </summary>
	public virtual void VReset () {
		it = Time.time;
		t0 = Time.time;
		tx = 0;
		
		cooldown = Mathf.CeilToInt(tt);
		RaiseCooldown(index, cooldown);
	}
	
	protected virtual void VEnd() {
		active = false;
		RaiseBonusEnded(index);
	}
	
	internal void RaiseCooldown(int bonusIndex, int seconds) {
		if(OnCooldown != null) {
			OnCooldown(bonusIndex, seconds);
		}
	}
	
	internal void RaiseBonusEnded(int bonusIndex) {
		if(OnBonusEnded != null) {
			OnBonusEnded(bonusIndex);
		}
	}
	
	public float GetRemainingTime() {
		// Returns float.MaxValue when the power-up is not active.
		return this.active ? tt - tx : float.MaxValue;
	}
}
}

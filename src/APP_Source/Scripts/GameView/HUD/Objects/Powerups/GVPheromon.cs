/*
 * Lets the player draw a pheromone trail as a chain of waypoint effects, paid for from a gauge.
 * Open resets the trail to one hidden waypoint on the hero, refills the gauge and shows the panel.
 * While the panel is active and the mouse is held, VUpdate extends the trail from the last
 * waypoint toward the cursor. Close passes the waypoint list to the hero, reactivates digging,
 * hides the panel and raises OnPanelClosed. ACT_Erase and ACT_Confirm route to Reset and Close.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lib.GameEngine.Inputs.Interactions;
using Zalriro.GameLogic;
using Lib.InGame.FX.Tween;
using Lib.Utils.Timer;
using Lib.InGame.FX;

namespace Zalriro.GameView.HUD.Powerups {	
	public class GVPheromon : Lib.GameEngine.States.GameBehaviour {
		public delegate void OnPanelClosedHandler();
		public event OnPanelClosedHandler OnPanelClosed;

		/// <summary>
		/// RADIUS is both the cursor distance needed before a new segment is added and the minimum
		/// spacing between waypoints.
		/// </summary>
		const float RADIUS = .4f;
		const float JAUGE_MAX = 150;
		const float JAUGE_PER_METER = 10;

		bool active;
		bool clicked;

		Animator animator;

		tk2dSprite jauge;
		float level;
		Tweenable tween;

		List<GLEffectPheromon> wayPoints;

		internal override void VAwake ()
		{
			animator = GetComponent<Animator>();
			jauge = transform.Find("Jauge").GetComponent<tk2dSprite>();
			tween = transform.Find("Jauge").GetComponent<Tweenable>();
			wayPoints = new List<GLEffectPheromon>();
		}

		internal override void VUpdate () {
			if (active) {
				CheckClick();
				if (clicked) {
					RecordInput();
				}
			}
		}

		public void Open () {
			Reset();
			active = true;
			animator.SetTrigger("Show");
		}
		
		public void Close () {
			active = false;
			GLHero.instance.StartPheromon(wayPoints);
			GLTerrain.instance.ActivateDig();
			animator.SetTrigger("Hide");
			if(OnPanelClosed != null) {
				OnPanelClosed();
			}
		}

		void CheckClick () {
			if (Input.GetMouseButtonDown(0) == true) {
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
				// A press starts drawing unless the point under the cursor hits a collider on
				// layer 8. The zero-direction ray only tests that point.
				if (hit.collider == null || hit.collider.gameObject.layer != 8){
					clicked = true;
				}
			}
			else if (Input.GetMouseButtonUp(0) == true) {
				if (clicked == true) {
					clicked = false;
				}
			}
		}

		void RecordInput () {
			if (level > 0) {
				// Each segment starts from the last waypoint. Reset always adds one, so the list
				// is never empty here.
				Vector2 initialPoint = wayPoints.Last().transform.position;
				Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				Vector2 delta = point - initialPoint;
				float distance = delta.magnitude;
				if (distance > RADIUS) {
					// Example with a full gauge: the cursor is 2 units away, so the cost is 20,
					// distanceForTrail is 2 and iterations is 5. That places points 0.4 apart, and
					// the level drops to 130. With only 5 left, the trail reaches 0.5 units with a
					// single point.
					float requiredLevel = Mathf.Clamp(distance * JAUGE_PER_METER, 0, level);
					float distanceForTrail = requiredLevel / JAUGE_PER_METER;

					Vector2 clampedDelta = Vector2.ClampMagnitude(delta, distanceForTrail);
					// Dividing by the floored count makes the spacing at least RADIUS and below
					// twice RADIUS, and the last point lands exactly at the clamped end.
					int iterations = Mathf.FloorToInt(distanceForTrail / RADIUS);

					for (int i = 1; i <= iterations; i++) {
						float relative = (float)i / (float)iterations;
						AddPoint(initialPoint.x + relative * clampedDelta.x, initialPoint.y + relative * clampedDelta.y, true);
					}

					level = Mathf.Clamp(level - requiredLevel, 0, JAUGE_MAX);
					ChangeJaugeLevel(level / JAUGE_MAX);
				}
			}
		}

		void ChangeJaugeLevel (float relativeLevel) {
			// The running "scale" tween is stopped first, so the new level animates from the
			// gauge's current width over 0.25 seconds.
			tween.Stop("scale");
			tween.Animate(
				"scale",
				(float value) => {
					jauge.scale = new Vector3(value, 1, 1);
				},
				jauge.scale.x,
				relativeLevel,
				0.25f,
				Tweenable.EaseOutExpo
			);
		}

		Vector2 AddPoint(Vector2 point, bool addSprite) {
			return AddPoint(point.x, point.y, addSprite);
		}

		Vector2 AddPoint(float x, float y, bool addSprite) {
			Effect element = GLEffects.instance.Play(
				3, 
				new Vector3(x, y, 0), 
				new string[]{}
			);
			wayPoints.Add(element as GLEffectPheromon);
			// Names follow the list count, so the hero's start point is always "Waypoint #1".
			element.gameObject.name = "Waypoint #" + wayPoints.Count;
			element.gameObject.SetActive(addSprite ? true : false);
			return element.transform.position;
		}

		public void Reset () {
			// Old waypoint effects are stopped before the list is cleared.
			foreach(GLEffectPheromon pts in wayPoints) {
				pts.VStop();
			}
			wayPoints.Clear();
			// The start point is hidden and anchors the first drawn segment at the hero's
			// position.
			AddPoint(GLHero.instance.Position, false);
			level = JAUGE_MAX;
			ChangeJaugeLevel(1f);
		}

		void ACT_Erase () {
			Reset();
		}

		void ACT_Confirm () {
			Close();
		}
	}
}

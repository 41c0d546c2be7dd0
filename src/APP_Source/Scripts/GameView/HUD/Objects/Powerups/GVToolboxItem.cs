/*
 * A draggable toolbox piece that stays in a GUI-layer trigger mode while it is being placed. It
 * becomes an ordinary physics object again when released. Its state is TOOLBOX while over the
 * toolbox and BLOCKED when it overlaps something that forbids placement or is dragged over undug
 * terrain. It turns FREE once contacts have been quiet for a short time while it is over dug
 * terrain or kinematic. Dropping a blocked or toolbox item tweens it back to its spawn position.
 */
using System;
using UnityEngine;
using Lib.GameEngine.Inputs.Interactions;
using Zalriro.GameLogic;
using Lib.InGame.FX.Tween;

namespace Zalriro.GameView.HUD.Powerups {	
	public class GVToolboxItem : Draggable {
		const float DRAG_OFFSET = .6f;
		const float DRAG_SCALE = 1.4f;

		const int FREE = 0;
		const int BLOCKED = 1;
		const int TOOLBOX = 2;
		
		/// <summary>
		/// Quiet time in seconds: a blocking or toolbox state clears only after no qualifying
		/// trigger contact has refreshed tx for longer than this.
		/// </summary>
		float tm = .05f;
		internal int type;
		int positionState;
		int lastPositionState;

		float lastAngle;
		float tx;
		
		Tweenable tween;
		tk2dSprite sprite;

		int collisionLayer;
		string sortingLayer;
		int sortingOrder;
		Vector3 initialPos;

		/// <summary>
		/// The prefab's own kinematic flag, saved before Init forces the body to non-kinematic; it
		/// selects the kinematic branches in the trigger, drag and free checks.
		/// </summary>
		bool isKinematic;
		GameObject disabled;

		internal void Init (int type) {
			m_onDragOffset = new Vector3(0, DRAG_OFFSET, 0);

			this.type = type;
			this.positionState = TOOLBOX;
			this.collisionLayer = gameObject.layer;
			this.sortingLayer = GetComponent<Renderer>().sortingLayerName;
			this.sortingOrder = GetComponent<Renderer>().sortingOrder;
			this.isKinematic = GetComponent<Rigidbody2D>().isKinematic;
			this.initialPos = transform.localPosition;

			// Layer 21, the "GUI" sorting layer and a gravity-free trigger body let the item float
			// over the HUD and report overlaps without colliding.
			gameObject.layer = 21;
			GetComponent<Renderer>().sortingLayerName = "GUI";
			GetComponent<Renderer>().sortingOrder = 15;
			this.disabled = transform.Find("Disabled").gameObject;

			GetComponent<Rigidbody2D>().gravityScale = 0f;
			GetComponent<Rigidbody2D>().isKinematic = false;
			GetComponent<Collider2D>().isTrigger = true;

			sprite = gameObject.GetComponent<tk2dSprite>();
			tween = gameObject.AddComponent<Tweenable>();	
			GLLevelStates.instance.RegisterBehaviour(tween);
			GLLevelStates.instance.RegisterBehaviour(this);
		}

		internal override void VUpdate () {
			base.VUpdate();
			CheckRotation();
			CheckFree();
		}

		void OnTriggerStay2D(Collider2D collision) {
			if (collision.name.Equals("Toolbox")) {
				tx = Time.time;
				this.positionState = TOOLBOX;
				OnFree();
			}	
			else if (!isKinematic && this.positionState != TOOLBOX) {
				if (this.positionState != BLOCKED) {
					OnBlocked();
				}
				tx = Time.time;
			}
			else if (isKinematic && positionState != TOOLBOX) {
				bool check = false;
				switch (collision.gameObject.layer) {
					case 13: // Stairs
					case 15: // Ground
					case 21: // GUI
						check = true;
						break;
				}
				if (check) {
					if (this.positionState != BLOCKED) {
						OnBlocked();
					}
					tx = Time.time;
				}
			}
		}

		protected override void VOnDragStart () {
			if (isKinematic) {
				return;
			}

			tween.Stop("scale");
			tween.Animate(
				"scale",
				(Vector3 vec3) => {
					sprite.scale = vec3;
				},
				transform.localScale,
				new Vector3(DRAG_SCALE, DRAG_SCALE, DRAG_SCALE),
				.15f,
				Tweenable.EaseOutExpo
			);

		}

		protected override void VOnDrag (Vector3 target) {
			base.VOnDrag(target);

			if (isKinematic) {
				return;
			}

			// Checks the drag target rather than the current position, so the item is blocked as
			// soon as the finger moves over undug terrain.
			if (this.positionState != BLOCKED && !GLTerrain.instance.IsDiggedAt(target)) {
				OnBlocked();
			}
		}

		protected override void VOnDragEnd () {
			if (!isKinematic) {
				tween.Stop("scale");
				tween.Animate(
					"scale",
					(Vector3 vec3) => {
						sprite.scale = vec3;
					},
					transform.localScale,
					new Vector3(1, 1, 1),
					.15f,
					Tweenable.EaseOutExpo
				);
			}
			// A FREE item stays where it was dropped; any other state sends it back to its spawn
			// slot.
			if (this.positionState == BLOCKED || this.positionState == TOOLBOX) {
				GoBackToInitialPos();
			}
		}

		internal void GoBackToInitialPos () {
			tween.Stop("position");
			tween.Animate(
				"position",
				tween.LocalPosition,
				transform.localPosition,
				initialPos,
				.5f,
				Tweenable.EaseOutExpo
			);
		}

		void OnBlocked () {
			this.disabled.SetActive(true);
			this.positionState = BLOCKED;
		}

		void OnFree () {
			this.disabled.SetActive(false);
		}

		void CheckRotation () {
			if (IsDragging && Input.touchCount >= 2) {
				Vector3 v = (
					Camera.main.ScreenToWorldPoint(Input.GetTouch(1).position) - 
					Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position)
				);

				if (Input.GetTouch(1).phase == TouchPhase.Began) {
					// On the second finger's first frame, lastAngle is reset so the delta is 0 and
					// the item does not jump.
					lastAngle = Mathf.Rad2Deg * Mathf.Acos(v.x / v.magnitude) * Mathf.Sign(v.y);
				}
				
				// Signed angle of the line from finger 0 to finger 1: acos gives 0 to 180 and the
				// sign of y picks the half, so (0,1) gives 90 and (0,-1) gives -90.
				float angle = Mathf.Rad2Deg * Mathf.Acos(v.x / v.magnitude) * Mathf.Sign(v.y);
				// Crossing ±180 yields a delta near ±360, which is almost a full turn and so
				// leaves the visible rotation continuous.
				float delta = angle - lastAngle;
				float newAngle = transform.eulerAngles.z + delta;
				transform.eulerAngles = new Vector3(0, 0, newAngle);
				lastAngle = angle;
			}
		}

		void CheckFree () {
			// Example: with the last contact at 2.00 s, a check at 2.06 s exceeds tm and can free
			// the item if it is over dug terrain or kinematic.
			if (Time.time - tx > tm) {
				if (this.positionState == TOOLBOX || 
					this.positionState == BLOCKED) {
					if (GLTerrain.instance.IsDiggedAt(transform.position) || isKinematic) {
						this.positionState = FREE;
						OnFree();
					}
				}
			}
		}

		public void Release() {
			if (this.positionState != TOOLBOX) {
				transform.parent = null;
				GetComponent<Collider2D>().isTrigger = false;
				GetComponent<Rigidbody2D>().gravityScale = 1;
				// Gravity is set to 1 rather than to a saved value, while the kinematic flag,
				// layer and sorting come from the values saved in Init.
				GetComponent<Rigidbody2D>().isKinematic = isKinematic;
				gameObject.layer = this.collisionLayer;
				GetComponent<Renderer>().sortingLayerName = this.sortingLayer;
				GetComponent<Renderer>().sortingOrder = this.sortingOrder;
				GLLevelStates.instance.UnregisterBehaviour(this);
				GLLevelStates.instance.UnregisterBehaviour(this.tween);
				Destroy(this.disabled);
				Destroy(this);

				GLToolboxItem item = gameObject.GetComponent<GLToolboxItem>();
				item.Dropped = true;
			}
			else {
				DestroyBehaviour();
			}
		}
	}
}

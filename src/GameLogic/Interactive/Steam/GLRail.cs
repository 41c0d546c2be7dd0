/*
 * Lets the player drag a handle along a straight rail between two end transforms, _a and _b.
 * Clickable press and release events switch dragging on and off. While dragging, VUpdate projects
 * the pointer onto the line through the endpoints and keeps the point an inset of borderThreshold
 * away from each end. In the editor, OnDrawGizmos lays out the rail, its collider, the handle and
 * the end rotations from the endpoints and the _pos fraction, but only while _edition is true.
 * VAwake clears _edition, records the handle's start position and restores it on a level reload.
 */
using UnityEngine;

using Lib.GameEngine.States;
using Lib.GameEngine.Inputs;
using Lib.GameEngine.Inputs.Interactions;
using Lib.Utils;

using Zalriro.GameLogic.Interactive.Steam;

namespace Zalriro.GameLogic.Interactive.Steam {
	public class GLRail : PausableBehaviour {

		private const float borderThreshold = 0.5f;

		public Transform _a;

		public Transform _b;
		
		public Transform _rail;
		
		public Transform _draggable;

		[Range(0,1)]
		public float _pos;

		public Vector3 _initPos;

		private bool _dragging;
		private Clickable _clickable;

		public bool _edition = true;

		internal override void VAwake() {
			base.VAwake();
			_clickable = GetComponentInChildren<Clickable>();
			_clickable.OnClickEvent += () => {
				_dragging = true;
			};
			_clickable.OnReleaseEvent += () => {
				_dragging = false;
			};
			var spr = _rail.GetComponent<tk2dTiledSprite>();
			// The tiled height is 100 times the endpoint distance, so ends 3 units apart give a
			// height of 300.
			spr.dimensions = new Vector2 (spr.dimensions.x, GetTiledHeight());

			_initPos = _draggable.position;
			_edition = false;
			GLLevelStates.instance.OnLevelStateChanged += delegate(LevelState state) {
				if(state == LevelState.Reloaded) {
					_draggable.position = _initPos;
				}
			};
		}

		internal override void VUpdate() {
			base.VUpdate();
			
			if (_dragging) {
				// When Clicked is true the mouse position is used; otherwise the current touch
				// position is used.
				var pos = Camera.main.ScreenToWorldPoint (_clickable.Clicked ? Input.mousePosition : _clickable.GetCurrentTouchPosition ());
				// Projecting the offset from _a onto the _a→_b direction and adding it back to _a
				// gives the nearest point on the infinite line through both ends.
				var proj = _a.position + Vector3.Project (pos - _a.position, _b.position - _a.position);
				
				// For example, with _a at (0,0) and _b at (0,4), the border is (0,0.5), A1 is
				// (0,0.5) and B1 is (0,3.5), so the handle's y is held within 0.5 and 3.5.
				var border = (_b.position - _a.position).normalized * borderThreshold;
				var A1 = _a.position + border;
				var B1 = _b.position - border;
				var xRange = new MinMax(Mathf.Min(A1.x, B1.x), Mathf.Max(A1.x, B1.x));
				var yRange = new MinMax(Mathf.Min(A1.y, B1.y), Mathf.Max(A1.y, B1.y));

				proj.x = Mathf.Clamp(proj.x, xRange.min, xRange.max);
				proj.y = Mathf.Clamp(proj.y, yRange.min, yRange.max);
				proj.z -= 1;

				_draggable.position = proj;
			}
		}

		void OnDrawGizmos() {
			if (_edition) {
				Gizmos.DrawWireSphere(_a.position, 0.1f);
				Gizmos.DrawWireSphere (_b.position, 0.1f);
				
				Vector3 posa = _a.position;
				Vector3 posb = _b.position;
				Vector3 posR = _rail.eulerAngles;
				Vector3 posA = _a.eulerAngles;
				Vector3 posB = _b.eulerAngles;
				
				tk2dTiledSprite spr = _rail.GetComponent<tk2dTiledSprite> ();
				

				float x = posa.x - posb.x; 
				float y = posa.y - posb.y;
				// Here x and y point from _b to _a. With _a at (4,0) and _b at (0,0), y/x is 0 and
				// Sign(x) is 1, so aTan is -90. Rotating by that turns the sprite's local y axis
				// toward (4,0), the _b→_a direction.
				float aTan = Mathf.Rad2Deg * Mathf.Atan(y / x);
				aTan += -Mathf.Sign(x) * 90;
				
				_rail.transform.position = (posb + posa) / 2;
				// The collider is 0.42 wide, and its height equals the rail length along the
				// rotated local y axis.
				_rail.GetComponent<BoxCollider2D>().size = new Vector2(0.42f, Vector3.Distance(_a.position, _b.position));
				
				var border = (_b.position - _a.position).normalized * borderThreshold;
				var A1 = _a.position + border;
				var B1 = _b.position - border;
				// _pos places the handle at a fraction of the way from _a to _b. It is then
				// clamped inside the same inset box that VUpdate uses at runtime.
				var p1 = posa + (posb - posa) * _pos;
				var xRange = new MinMax(Mathf.Min(A1.x, B1.x), Mathf.Max(A1.x, B1.x));
				var yRange = new MinMax(Mathf.Min(A1.y, B1.y), Mathf.Max(A1.y, B1.y));

				p1.x = Mathf.Clamp(p1.x, xRange.min, xRange.max);
				p1.y = Mathf.Clamp(p1.y, yRange.min, yRange.max);
				p1.z -= 1;

				_draggable.transform.position = p1;
				
				_rail.transform.eulerAngles = new Vector3 (posR.x, posR.y, aTan);
				
				_draggable.eulerAngles = new Vector3 (posR.x, posR.y, aTan);
				
				spr.dimensions = new Vector2 (spr.dimensions.x, GetTiledHeight());
				
				_a.transform.eulerAngles = new Vector3 (posA.x, posA.y, aTan);
				
				_b.transform.eulerAngles = new Vector3 (posB.x, posB.y, aTan);
				
				Debug.DrawLine (posa, posb, Color.yellow);
				Debug.DrawLine (posa, p1, Color.red);
			}
		}

		private float GetTiledHeight() {
			return 100 * Vector3.Distance(_a.position, _b.position);
		}
	}
}

/*
 * Makes a clickable object follow the pointer while held. A click switches it to dragging and each
 * update eases it toward the first touch, or the mouse, in world space. Release stops the
 * following and raises the release event.
 */
using UnityEngine;

namespace Lib.GameEngine.Inputs.Interactions {
	public class Draggable : Clickable {

		public delegate void EventHandler();
		public event EventHandler OnDragStartEvent;
		public event EventHandler OnDragReleaseEvent;

		/// <summary>
		/// Scales deltaTime in the lerp. At 60 fps the factor is 1/60 × 20 ≈ 0.33, so each frame
		/// closes about a third of the remaining gap.
		/// </summary>
		protected const float SMOOTH_LERP = 20f;
		protected const int RELEASED = 0;
		protected const int DRAGGING = 1;

		private int m_state;
		protected Vector3 m_onDragOffset = Vector3.zero;
		
		public bool IsDragging {
			get {
				return m_state == DRAGGING;
			}
			private set {
				m_state = value ? DRAGGING : RELEASED;
			}
		}
		
		internal override void VAwake() {
			base.VAwake();
			
			m_state = RELEASED;
		}

		internal override void VUpdate() {
			base.VUpdate();
			
			switch (m_state) {
				case DRAGGING:
					Vector3 pos = Input.touchCount > 0 ? Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position) : Camera.main.ScreenToWorldPoint(Input.mousePosition);
					// Keeps the object's own z, so the depth returned by ScreenToWorldPoint does
					// not move it. Then adds the stored offset.
					Vector3 target = new Vector3(pos.x, pos.y, transform.position.z) + m_onDragOffset;
					VOnDrag(target);
					break;
			}
		}
		
		protected override void VOnClick() {
			base.VOnClick();
			m_state = DRAGGING;
			VOnDragStart();
			if(OnDragStartEvent != null) {
				OnDragStartEvent();
			}
		}
		
		protected override void VOnRelease() {
			m_state = RELEASED;
			VOnDragEnd();
			if(OnDragReleaseEvent != null) {
				OnDragReleaseEvent();
			}
		}

		protected virtual void VOnDragStart() {
		}

		protected virtual void VOnDrag(Vector3 target) {
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * SMOOTH_LERP);
		}

		protected virtual void VOnDragEnd() {
		}
	}
}

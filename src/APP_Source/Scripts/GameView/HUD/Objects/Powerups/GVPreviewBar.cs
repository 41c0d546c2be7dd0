/*
 * Runs a vertical drag slider for a power-up preview. The object starts inactive, and Show
 * activates it with an "Appear" trigger. While a drag is active, each fixed update eases the
 * indicator toward the pointer's height and reports a 0 to 1 ratio through OnDrag. Releasing fires
 * "Disappear" and OnRelease, and the two animation-ended methods only relay to ShowPreviewBar and
 * HidePreviewBar.
 */
using UnityEngine;
using Zalriro.GameLogic;
using Lib.Utils.Timer;
using Lib.Utils;

namespace Zalriro.GameView.HUD.Powerups {	
	public class GVPreviewBar : Lib.GameEngine.States.GameBehaviour {
		
		public delegate void OnAnimationHanlder();
		public event OnAnimationHanlder ShowPreviewBar;
		public event OnAnimationHanlder HidePreviewBar;

		public delegate void OnDragHandler (float ratio);
		public event OnDragHandler OnDrag;

		public delegate void OnActionHandler ();
		public event OnActionHandler OnRelease;

		Animator m_animator;
		/// <summary>
		/// Set and cleared only by ACT_StartDrag and ACT_EndDrag.
		/// </summary>
		bool m_cameraDrag;
		Transform m_icon;

		
		internal override void VAwake () {
			base.VAwake ();
			m_cameraDrag = false;
		}

		internal override void  VStart () {
			gameObject.SetActive(false);
		}

		protected override void VGetReferences ()
		{
			m_animator = GameObjectUtils.GetComponent<Animator>(gameObject);
			m_icon = GameObjectUtils.GetComponent<Transform>(transform.Find("Indicator").gameObject);
		}
		
		internal override void VFixedUpdate () {
			if (m_cameraDrag == true) {
				Drag();
			}
		}
		
		public void Show () {
			gameObject.SetActive(true);	
			m_animator.SetTrigger("Appear");
		}

		public void OnShowPreviewBarEnded () {
			if (ShowPreviewBar != null) {
				ShowPreviewBar();
			}
		}

		public void OnHidePreviewBarEnded () {
			if (HidePreviewBar != null) {
				HidePreviewBar();
			}
		}

		void Drag () {
			float max = 3.25f;
			float min = -3.25f;
			float range = Mathf.Abs(max - min);
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// Pointer height relative to the bar's centre, clamped to ±3.25 world units.
			float posY = Mathf.Clamp(point.y - transform.position.y, min, max);
			float x = m_icon.transform.localPosition.x;
			// Moves the icon a fraction of the remaining distance on each call instead of snapping
			// it to the pointer.
			float y = Mathf.Lerp(m_icon.transform.localPosition.y, posY, Time.deltaTime * 13);
			float z = m_icon.transform.localPosition.z;
			m_icon.transform.localPosition = new Vector3(x, y, z);
			if (OnDrag != null) {
				// The ratio uses the clamped target, not the smoothed icon position: posY -3.25
				// gives 0, 0 gives 0.5 and 3.25 gives 1.
				OnDrag((max + posY) / range);
			}
		}

		void ACT_StartDrag () {
			m_cameraDrag = true;
		}

		void ACT_EndDrag () {
			m_cameraDrag = false;
		}

		void ACT_Release () {
			m_animator.SetTrigger("Disappear");
			if (OnRelease != null) {
				OnRelease();
			}
		}
	}
}

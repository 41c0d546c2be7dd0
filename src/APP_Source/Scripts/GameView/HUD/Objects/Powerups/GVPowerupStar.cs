/*
 * Shows a bonus popup centred on the camera. VGetReferences caches the bonus child and its icon
 * sprite and hides the bonus. ShowPopup then moves the parent to the main camera's x and y,
 * activates the popup, picks the icon sprite for the powerup id and fires the "Bonus" animator
 * trigger.
 */
using UnityEngine;
using Zalriro.GameLogic;

namespace Zalriro.GameView.HUD.Powerups {	
	public class GVPowerupStar : Lib.GameEngine.States.GameBehaviour {
		Transform m_bonus;
		tk2dSprite m_bonusIcon;
		Animator m_animator;

		protected override void VGetReferences () {
			m_bonus = transform.Find("Bonus");
			m_bonusIcon = m_bonus.Find("Bonus icon").GetComponent<tk2dSprite>();
			m_bonus.gameObject.SetActive(false);
			m_animator = GetComponent<Animator>();
		}

		public void ShowPopup (int powerupId) {
			float x = Camera.main.transform.position.x;
			float y = Camera.main.transform.position.y;
			// The parent is moved rather than this object, and this object's own z is kept.
			transform.parent.position = new Vector3(x, y, transform.position.z);
			gameObject.SetActive(true);
			// An id with no matching case leaves the icon as string.Empty, and that is still
			// passed to SetSprite.
			string icon = string.Empty;
			switch (powerupId) {
				case GLConstants.BONUS_FREECAM: icon = "scroll-camera"; break;
				case GLConstants.BONUS_REFILLBAR: icon = "digging-bar-unlocked"; break;
				case GLConstants.BONUS_SABLIER: icon = "bonus-freeze"; break;
				case GLConstants.BONUS_DIGGINGINFINITE: icon = "bonus-invicibility"; break;
				case GLConstants.BONUS_TOOLBOX: icon = "bonus-toolbox"; break;
				case GLConstants.BONUS_PEREMOMON: icon = "bonus-pheronome"; break;
			}
			m_bonusIcon.SetSprite(icon);
			m_animator.SetTrigger("Bonus");
		}
	}
}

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
			transform.parent.position = new Vector3(x, y, transform.position.z);
			gameObject.SetActive(true);
			string icon = string.Empty;
			switch (powerupId) {
				case 5: icon = "scroll-camera"; break;
				case 4: icon = "digging-bar-unlocked"; break;
				case 0: icon = "bonus-freeze"; break;
				case 1: icon = "bonus-invicibility"; break;
				case 2: icon = "bonus-toolbox"; break;
				case 3: icon = "bonus-pheronome"; break;
			}
			m_bonusIcon.SetSprite(icon);
			m_animator.SetTrigger("Bonus");
		}
	}
}

/*
 * Keeps the launcher's sprites in step with the GLSteamLauncher on the same GameObject.
 * VGetReferences subscribes to that launcher's activated and deactivated events. Each handler
 * picks the drag or plain on/off sprite according to _draggable. For launchers that are not
 * draggable, the separate bellow sprite is switched as well.
 */
using Zalriro.GameLogic.Interactive;
using Lib.GameEngine.States;
using Lib.Utils;

namespace Zalriro.GameLogic.Interactive.Steam {
	public class GVSteamLauncher : PausableBehaviour {

		private const string SPRITE_ON = "steam-launcher-on";
		private const string SPRITE_DRAG_ON = "steam-launcher-drag-on";
		private const string SPRITE_OFF = "steam-launcher-off";
		private const string SPRITE_DRAG_OFF = "steam-launcher-drag-off";

		private const string SPRITE_BELOW_OFF = "bellow-off";
		private const string SPRITE_BELOW_ON = "bellow-on";

		public bool _draggable;
		private tk2dSprite m_sprite;

		public tk2dSprite _bellow;
		public bool _showBellow = true;

		internal override void VStart () {
			base.VStart ();
			if (!_draggable && _showBellow) {
				// Inside this branch, !_draggable is always true, so this line only enables the
				// bellow object and never hides it.
				_bellow.gameObject.SetActive (!_draggable);
			}
		}

		protected override void VGetReferences() {
			var tLauncher = GameObjectUtils.GetComponent<GLSteamLauncher> (gameObject);

			tLauncher.OnTriggerActivated += OnActivated;
			tLauncher.OnTriggerDesactivated += OnDeactivated;

			m_sprite = GameObjectUtils.GetComponent<tk2dSprite> (gameObject);
		}

		private void OnActivated() {
			m_sprite.SetSprite(_draggable ? SPRITE_DRAG_ON : SPRITE_ON);
			if (!_draggable) {
				_bellow.SetSprite(SPRITE_BELOW_ON);
			}
		}

		private void OnDeactivated() {
			m_sprite.SetSprite(_draggable ? SPRITE_DRAG_OFF : SPRITE_OFF);
			if (!_draggable) {
				_bellow.SetSprite(SPRITE_BELOW_OFF);
			}
		}
	}
}

/*
 * A generic message popup. The setters pass localization keys to the title and message and a
 * sprite name to the image, and close dismisses it.
 */
using UnityEngine;

namespace Zalriro.GameView.Menu
{
	public class GVPopupMessage: GVPopup
	{
		public tk2dTextMeshLocalized _title;
		public tk2dTextMeshLocalized _message;
		public tk2dSprite	_sprite;
		
	
		public string Title
		{
			set{_title.LocalizedKey = value;}
		}
		
		
		public string Message
		{
			set{_message.LocalizedKey = value;}
		}


		public string Sprite
		{
			set { _sprite.SetSprite(value); }
		}
		
		
		private void ACT_Close()
		{
			GVNavigationManager.ClosePopup(Popup);
		}
	}
}

/*
 * Swaps the sprite on a sliding door's moving panel as the door logic component on the same object
 * changes state. The logic component and sprite come from VGetReferences, and VAwake uses them to
 * hook handlers onto six trigger events. Activating events show the on sprite, deactivating events
 * show the off sprite, and rewinding events show the opposite.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Zalriro.GameLogic;
using Zalriro.GameLogic.Interactive;
using Zalriro.GameLogic.Interactive.Doors;

namespace Zalriro.GameView.Interactive.Doors
{
	public class GVSlideDoor : PausableBehaviour
	{
		private const string SPRITE_DOOR_ACTIVE = "door-slide-small-pan-on";
		private const string SPRITE_DOOR_INACTIVE = "door-slide-small-pan-off";
		
		/// <summary>
		/// The large pair is used instead of the small one when isBigDoor is true.
		/// </summary>
		private const string SPRITE_DOOR_ACTIVE_LARGE = "door-slide-large-pan-on";
		private const string SPRITE_DOOR_INACTIVE_LARGE = "door-slide-large-pan-off";

        private GLSlideDoorNew m_GLSlideDoor;
		private tk2dSprite m_tk2dSprite;
		
		public bool isBigDoor;
		
		protected override void VGetReferences()
		{
			m_GLSlideDoor = GetComponent<GLSlideDoorNew>();
			// The sprite is read from the logic component's moving panel, so it can only be found
			// after the logic component has been fetched.
			m_tk2dSprite = m_GLSlideDoor.MovingPan.GetComponent<tk2dSprite>();
		}

		internal override void VAwake ()
		{
			base.VAwake ();
			// Each change is handled both when it begins and when it completes, and both calls set
			// the same sprite.
			m_GLSlideDoor.OnTriggerActivating += SetActiveDoorSprite;			
			m_GLSlideDoor.OnTriggerDesactivating += SetInactiveDoorSprite;			
			m_GLSlideDoor.OnTriggerActivated += SetActiveDoorSprite;			
			m_GLSlideDoor.OnTriggerDesactivated += SetInactiveDoorSprite;			
			// Undoing an activation shows the off sprite, and undoing a deactivation shows the on
			// sprite.
			m_GLSlideDoor.OnTriggerRewindingActivate += SetInactiveDoorSprite;			
			m_GLSlideDoor.OnTriggerRewindingDesactivate += SetActiveDoorSprite;	
		}
		
		private void SetActiveDoorSprite()
		{
			int newSpriteID = (isBigDoor) ? m_tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_ACTIVE_LARGE) : m_tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_ACTIVE);
			m_tk2dSprite.spriteId = newSpriteID;
		}
		
		private void SetInactiveDoorSprite()
		{
			// Checked on every call, so changing isBigDoor takes effect on the next state change.
			int newSpriteID = (isBigDoor) ? m_tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_INACTIVE_LARGE) : m_tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_INACTIVE);
			m_tk2dSprite.spriteId = newSpriteID;
		}
	}
}

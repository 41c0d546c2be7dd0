/*
 * Keeps the sprite on a rotating door's moving panel in step with the door logic component on the
 * same object. VGetReferences finds that component and the panel's sprite. VAwake then subscribes
 * two handlers to six trigger events, so it depends on those references already being set. The
 * isBigDoor flag picks which sprite pair is shown.
 */
using UnityEngine;
using Lib.GameEngine.States;
using Zalriro.GameLogic;
using Zalriro.GameLogic.Interactive;
using Zalriro.GameLogic.Interactive.Doors;


namespace Zalriro.GameView.Interactive.Doors
{
	public class GVRotateDoor : PausableBehaviour
	{
		/// <summary>
		/// These names are looked up in the panel's sprite collection; the large pair replaces this
		/// pair when isBigDoor is set.
		/// </summary>
		private const string SPRITE_DOOR_ACTIVE = "door-rotate-small-pan-on";
		private const string SPRITE_DOOR_INACTIVE = "door-rotate-small-pan-off";
		
		private const string SPRITE_DOOR_ACTIVE_LARGE = "door-rotate-large-pan-on";
		private const string SPRITE_DOOR_INACTIVE_LARGE = "door-rotate-large-pan-off";
		
		private GLRotateDoorNew m_GLRotateDoor;
		private tk2dSprite m_tk2dSprite;
		
		public bool isBigDoor;
		
		protected override void VGetReferences()
		{
			m_GLRotateDoor = GetComponent<GLRotateDoorNew>();
			// The sprite is on the logic component's moving panel, not on this object, so the
			// logic component must be fetched first.
			m_tk2dSprite = m_GLRotateDoor.MovingPan.GetComponent<tk2dSprite>();
		}

		internal override void VAwake ()
		{
			base.VAwake ();
			// The in-progress and finished events share a handler, so the sprite switches when a
			// transition starts and is set again when it ends.
			m_GLRotateDoor.OnTriggerActivating += SetActiveDoorSprite;			
			m_GLRotateDoor.OnTriggerDesactivating += SetInactiveDoorSprite;			
			m_GLRotateDoor.OnTriggerActivated += SetActiveDoorSprite;			
			m_GLRotateDoor.OnTriggerDesactivated += SetInactiveDoorSprite;			
			// Rewinding reverses the mapping: an undone activation shows the off sprite, and an
			// undone deactivation shows the on sprite.
			m_GLRotateDoor.OnTriggerRewindingActivate += SetInactiveDoorSprite;			
			m_GLRotateDoor.OnTriggerRewindingDesactivate += SetActiveDoorSprite;	
		}
		
		private void SetActiveDoorSprite()
		{
			// The ID is looked up by name on each call rather than stored.
			int newSpriteID = (isBigDoor) ? m_tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_ACTIVE_LARGE) : m_tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_ACTIVE);
			m_tk2dSprite.spriteId = newSpriteID;
		}
		
		private void SetInactiveDoorSprite()
		{
			int newSpriteID = (isBigDoor) ? m_tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_INACTIVE_LARGE) : m_tk2dSprite.GetSpriteIdByName(SPRITE_DOOR_INACTIVE);
			m_tk2dSprite.spriteId = newSpriteID;
		}
	}
}

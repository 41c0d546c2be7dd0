/*
 * Base behaviour whose wake step subscribes internal handlers, then external ones, after fetching
 * references.
 */
using UnityEngine;

namespace Lib.GameEngine.States {
	public abstract class EventsHandler : GameBehaviour {
		
		internal override void VAwake() {
			base.VAwake();
			
			VSubscribeToInternal();
			VSubscribeToExternal();
		}

		protected virtual void VSubscribeToInternal() {
		}

		protected virtual void VSubscribeToExternal() {
		}
	}
}

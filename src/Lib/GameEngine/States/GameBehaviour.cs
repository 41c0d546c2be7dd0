using System;
using UnityEngine;

namespace Lib.GameEngine.States {
	public class GameBehaviour : MonoBehaviour {

		internal virtual void VAwake() {
			try {
				VGetReferences();
			} catch(Exception e) {
				GameManager.instance.LogWarning ("Unable to get all references on object: " + gameObject.name + " - " + GetType().ToString() + "\n" + e.ToString(), this);
			}
		}

		internal virtual void VStart() {
		}

		internal virtual void VUpdate() {
		}
		
		internal virtual void VLateUpdate() {
		}

		internal virtual void VFixedUpdate() {
		}

		internal virtual void VSleep() {
		}
		
		internal void DestroyBehaviour() {
			// Must unregister behaviour BEFORE its gameObject is destroyed, otherwise we have no way of knowing which gameObject was destroyed
			GameManager.instance.UnregisterBehaviour(gameObject, true);
			Destroy(gameObject);
		}
		
		protected virtual void VGetReferences() {
		}
	}
}

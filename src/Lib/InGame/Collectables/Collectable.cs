/*
 * Pausable object that raises its collected event when collected. Subclasses can override the
 * collect step.
 */
using Lib.GameEngine.States;

namespace Lib.InGame.Collectables {
	public class Collectable : PausableBehaviour {

		public delegate void OnCollectedHandler();
		public event OnCollectedHandler OnCollected;

		public virtual void VCollect() {
			if(OnCollected != null) {
				OnCollected();
			}
		}
	}
}

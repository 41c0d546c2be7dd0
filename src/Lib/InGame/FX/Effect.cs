/*
 * Pooled effect base. Subclasses play from string arguments, and stopping notifies listeners so
 * the manager can return the object.
 */
using Lib.GameEngine.Pool;

namespace Lib.InGame.FX {
	public abstract class Effect : PoolObjectProperties {
		internal delegate void OnEffectEndedHandler(Effect effect);
		internal event OnEffectEndedHandler OnEffectEnded;

		internal virtual void VStop() {
			if(OnEffectEnded != null) {
				OnEffectEnded(this);
			}
		}

		internal abstract void VPlay(params string[] args);
	}
}

/*
 * Plays pooled effects. On start it registers the effect pool. Each play call takes out an object
 * of the requested type, places it, hooks its end event and runs it. When the effect stops, the
 * handler unhooks itself, returns the object to the pool and reports its type.
 */
using Lib.GameEngine.States;
using Lib.InGame.Collectables;
using UnityEngine;

namespace Lib.InGame.FX {
	public class EffectsManager : GameBehaviour, IEffectsManager {

		public delegate void OnEffectEndedHandler(int effectType);
		public event OnEffectEndedHandler OnEffectEnded;

		internal override void VStart() {
			Zalriro.GameLogic.GLPool.instance.RegisterPool("Effects", "Pools/Effects", 3);
		}

		public Effect Play(int effectType, Vector3 position, params string[] args) {
			return Play (effectType, position, null, args);
		}

		public Effect Play(int effectType, Vector3 position, Transform parent, params string[] args) {
			GameObject obj = Zalriro.GameLogic.GLPool.instance.TakeOutFrom("Effects", effectType);
			Effect effect = obj.GetComponent<Effect>();

			if(effect != null) {
				// With no parent given, the effect nests under the manager.
				effect.gameObject.transform.parent = parent == null ? transform : parent;
				effect.gameObject.transform.position = position;
				effect.OnEffectEnded += EffectEnded;
				effect.VPlay(args);
				return effect;
			}
			throw new UnityException("Effect script missing on game object " + obj.name);
		}

		private void EffectEnded(Effect effect) {
			// Unhooking first keeps a reused object from calling this handler twice later.
			effect.OnEffectEnded -= EffectEnded;
			Zalriro.GameLogic.GLPool.instance.AddObjectInPool("Effects", effect.gameObject);

			if(OnEffectEnded != null) {
				OnEffectEnded(effect.typeInPool);
			}
		}
	}
}

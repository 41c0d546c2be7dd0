/*
 * Contract for playing an effect by type code at a position, with optional string arguments;
 * returns the Effect.
 */
using UnityEngine;

namespace Lib.InGame.FX {
	public interface IEffectsManager {
		Effect Play(int effectType, Vector3 position, params string[] args);
	}
}

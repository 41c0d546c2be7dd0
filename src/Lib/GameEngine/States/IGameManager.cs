/*
 * Contract for pausing and resuming behaviours, either by pause layer index (one or several) or
 * one at a time. It also registers and unregisters GameBehaviours, given as a component or as a
 * GameObject with the deepLook flag.
 */
using UnityEngine;

namespace Lib.GameEngine.States {
	public interface IGameManager {
		void PauseLayer(int layerIndex);
		void PauseMultipleLayers(int[] layerIndexes);
		void VResumeLayer(int layerIndex);
		void VResumeMultipleLayers(int[] layerIndexes);
		void VPauseBehaviour(PausableBehaviour behaviour);
		void VResumeBehaviour(PausableBehaviour behaviour);
		void RegisterBehaviour(GameBehaviour gameBehaviour);
		void RegisterBehaviour(GameObject gameObject, bool deepLook, bool callAwake, bool callStart);
		void UnregisterBehaviour(GameBehaviour gameBehaviour);
		void UnregisterBehaviour(GameObject gameObject, bool deepLook);
	}
}

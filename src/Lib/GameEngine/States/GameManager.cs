/*
 * Singleton that drives the lifecycle of every registered GameBehaviour in place of per-object
 * Unity callbacks. Awake collects behaviours and calls their VAwake. Start calls VStart, and each
 * Update, FixedUpdate and LateUpdate forwards to the matching virtual method, skipping
 * PausableBehaviours whose m_paused is set. A second list of pausable behaviours serves whole-game
 * and per-layer pause and resume. Behaviours can also be registered or removed at runtime, for
 * example pooled clones, and a repeated registration is ignored.
 */
using System.Collections.Generic;
using Lib.GameEngine.Inputs.Interactions;
using UnityEngine;

namespace Lib.GameEngine.States {
	public class GameManager : MonoBehaviour, IGameManager {

		/// <summary>
		/// When set, OnGUI draws an overlay with the managed counts and debugLine.
		/// </summary>
		public bool m_debug = false;
		public string debugLine;
		private Texture2D debugBackground;
		private const string GAME_NAME = "<b>ZALRIRO</b>";
		private const string DEBUG_HEADER_I = "<color=green><b>ZALRIRO</b></color>: ";
		private const string DEBUG_HEADER_W = "<color=orange><b>ZALRIRO</b></color>: ";
		private const string DEBUG_HEADER_E = "<color=red><b>ZALRIRO</b></color>: ";

		/// <summary>
		/// TogglePause acts only on PAUSED and STARTED, so in any other state it does nothing.
		/// </summary>
		protected const int S_GAME_PAUSED = 0;
		protected const int S_GAME_STARTED = 1;
		protected const int S_GAME_ENDED = 2;
		
		protected int state;
		protected List<GameBehaviour> gameBehaviours;
		protected List<PausableBehaviour> pausableBehaviours;

		/// <summary>
		/// Assigned in Awake, so it stays null for anything that reads it before this Awake runs.
		/// </summary>
		public static GameManager instance {
			get;
			private set;
		}
		
		internal virtual void Awake () {
			instance = this;
			
			gameBehaviours = new List<GameBehaviour>();
			pausableBehaviours = new List<PausableBehaviour>();
			
			// The five named behaviours below are registered first, so their VAwake runs before
			// any other. The loop after them skips them as duplicates, so they are not woken
			// twice.
			GameBehaviour[] behaviours = Utils.GameObjectUtils.FindObjectsOfType<GameBehaviour> ();
			
			Localization.Localize localizeBehaviour = Object.FindObjectOfType<Localization.Localize> ();
			if(localizeBehaviour != null)
				RegisterBehaviour(localizeBehaviour, true, false);

			Zalriro.GameLogic.GLNetwork networkingBehaviour = Object.FindObjectOfType<Zalriro.GameLogic.GLNetwork> ();
			if(networkingBehaviour != null)
				RegisterBehaviour(networkingBehaviour, true, false);

			Zalriro.GameLogic.GLFacebookManager facebookBehaviour = Object.FindObjectOfType<Zalriro.GameLogic.GLFacebookManager> ();
			if(facebookBehaviour != null)
				RegisterBehaviour(facebookBehaviour, true, false);
			
			Zalriro.GameData.GDDataManager dataBehaviour = Object.FindObjectOfType<Zalriro.GameData.GDDataManager> ();
			if(dataBehaviour != null)
				RegisterBehaviour(dataBehaviour, true, false);
				
			Zalriro.GameLogic.States.GLEventsHandler eventsBehaviour = Object.FindObjectOfType<Zalriro.GameLogic.States.GLEventsHandler> ();
			if(eventsBehaviour != null)
				RegisterBehaviour(eventsBehaviour, true, false);

			foreach(GameBehaviour gameBehaviour in behaviours) {
				// Only the components on each found object are taken, without children and without
				// VStart. Start calls VStart later for the whole list, in registration order.
				RegisterBehaviour(gameBehaviour.gameObject, false, true, false);
			}
			this.state = S_GAME_PAUSED;
        }
		
		internal virtual void Start() {
			for(int i = 0; i < gameBehaviours.Count; i++) {
				GameBehaviour gb = gameBehaviours[i];
				gb.VStart();
			}
        }
		
		internal virtual void Update() {
			for(int i = 0; i < gameBehaviours.Count; i++) {
				GameBehaviour gb = gameBehaviours[i];
				
				PausableBehaviour paused = gb as PausableBehaviour;
				if(paused == null || (paused != null && !paused.m_paused))
					gb.VUpdate();
				// If the current behaviour removed itself during its call, the next one has
				// shifted into slot i. For example, with [A,B,C], B unregistering at i=1 leaves
				// [A,C]; i drops to 0 and the loop then runs C at 1. Without this, C would be
				// skipped for that frame.
				if(i < gameBehaviours.Count && gameBehaviours[i] != gb)
					i--;
			}
        }

		internal virtual void FixedUpdate() {
			for(int i = 0; i < gameBehaviours.Count; i++) {
				GameBehaviour gb = gameBehaviours[i];
				
				PausableBehaviour paused = gb as PausableBehaviour;
				if(paused == null || (paused != null && !paused.m_paused))
					gb.VFixedUpdate();
				if(i < gameBehaviours.Count && gameBehaviours[i] != gb)
					i--;
			}
        }

        internal virtual void LateUpdate() {
			for(int i = 0; i < gameBehaviours.Count; i++) {
				GameBehaviour gb = gameBehaviours[i];
				
				PausableBehaviour paused = gb as PausableBehaviour;
				if(paused == null || (paused != null && !paused.m_paused))
					gb.VLateUpdate();
				if(i < gameBehaviours.Count && gameBehaviours[i] != gb)
					i--;
			}
		}
		
		public void LogInfo(string message, Object context) {
			// All three log levels print only in development builds.
			if(Debug.isDebugBuild) {
				Debug.Log (DEBUG_HEADER_I + message, context);
			}
		}
		
		public void LogWarning(string message, Object context) {
			if(Debug.isDebugBuild) {
				Debug.LogWarning (DEBUG_HEADER_W + message, context);
			}
		}
		
		public void LogError(string message, Object context) {
			if(Debug.isDebugBuild) {
				Debug.LogError (DEBUG_HEADER_E + message, context);
			}
		}

        public virtual void StartGame() {
            this.state = S_GAME_STARTED;
        }

        /// <summary>
        /// VPause is called even when OnPrePause returned early because the behaviour was already
        /// paused by layer.
        /// </summary>
        public virtual void PauseGame() {
			for(int i = 0; i < pausableBehaviours.Count; i++) {
				PausableBehaviour pb = pausableBehaviours[i];
				pb.OnPrePause();
				pb.VPause();
			}
			this.state = S_GAME_PAUSED;
        }

        public virtual void ResumeGame() {
			for(int i = 0; i < pausableBehaviours.Count; i++) {
				PausableBehaviour pb = pausableBehaviours[i];
				pb.OnPreResume();
				pb.VResume();
			}
			this.state = S_GAME_STARTED;
        }
		
		/// <summary>
		/// Layer pausing leaves state untouched, so TogglePause still reflects whole-game pausing.
		/// </summary>
		public virtual void PauseLayer(int layerIndex) {
			PauseMultipleLayers(new int[]{layerIndex});
		}

		public virtual void PauseMultipleLayers(int[] layerIndexes) {
			for(int i = 0; i < pausableBehaviours.Count; i++) {
				PausableBehaviour pb = pausableBehaviours[i];
				// pauseLayer is matched against the given indexes; behaviours on other layers keep
				// running.
				if(System.Linq.Enumerable.Contains(layerIndexes, pb.pauseLayer)) {
					VPauseBehaviour(pb);
				}
			}
		}

		public virtual void VPauseBehaviour(PausableBehaviour behaviour) {
			behaviour.OnPrePause();
			behaviour.VPause();
		}
		
		public virtual void VResumeLayer(int layerIndex) {
			VResumeMultipleLayers(new int[]{layerIndex});
		}

		public virtual void VResumeMultipleLayers(int[] layerIndexes) {
			for(int i = 0; i < pausableBehaviours.Count; i++) {
				PausableBehaviour pb = pausableBehaviours[i];
				if(System.Linq.Enumerable.Contains(layerIndexes, pb.pauseLayer)) {
					VResumeBehaviour(pb);
				}
			}
		}
		
		public virtual void VResumeBehaviour(PausableBehaviour behaviour) {
			behaviour.OnPreResume();
			behaviour.VResume();
		}
		
		public virtual void TogglePause() {
			if(state == S_GAME_STARTED)
				PauseGame();
			else if(state == S_GAME_PAUSED)
				ResumeGame();
		}
		
		public virtual void RegisterBehaviour(GameObject gameObject, bool deepLook, bool callAwake, bool callStart) {
			GameBehaviour[] behaviours;
			// deepLook includes components on descendants; otherwise only this object's own
			// components are taken.
			if(deepLook) {
				behaviours = gameObject.GetComponentsInChildren<GameBehaviour>();
			} else {
				behaviours = gameObject.GetComponents<GameBehaviour>();
			}
			
			for(int i = 0; i < behaviours.Length; i++) {
				GameBehaviour behaviour = behaviours[i];
				AddBehaviourToLists(behaviour, callAwake, callStart);
			}
		}
		
		public virtual void RegisterBehaviour(GameBehaviour gameBehaviour) {
			RegisterBehaviour(gameBehaviour, true, true);
		}

		public virtual void RegisterBehaviour(GameBehaviour gameBehaviour, bool callAwake, bool callStart) {
			AddBehaviourToLists(gameBehaviour, callAwake, callStart);
		}

		/// <summary>
		/// The order is add, then VAwake, then VStart, then OnPostAwake. Pause components are
		/// therefore cached after VStart when both run, and only when callAwake is true. A repeated
		/// call for a registered behaviour does nothing at all.
		/// </summary>
		internal virtual void AddBehaviourToLists(GameBehaviour gameBehaviour, bool callAwake, bool callStart) {
			if(gameBehaviours.IndexOf(gameBehaviour) == -1) {
				gameBehaviours.Add(gameBehaviour);
				
				PausableBehaviour pause = gameBehaviour as PausableBehaviour;
				
				if(callAwake)
					gameBehaviour.VAwake();
				
				if(callStart)
					gameBehaviour.VStart();
				
				if(pause != null && pausableBehaviours.IndexOf(pause) == -1) {
					if(callAwake)
						pause.OnPostAwake();
					
					pausableBehaviours.Add(pause);
				}
			}
		}
		
		public virtual void UnregisterBehaviour(GameObject gameObject, bool deepLook) {
			GameBehaviour[] behaviours;
			if(deepLook) {
				behaviours = gameObject.GetComponentsInChildren<GameBehaviour>();
			} else {
				behaviours = gameObject.GetComponents<GameBehaviour>();
			}
			
			for(int i = 0; i < behaviours.Length; i++) {
				GameBehaviour behaviour = behaviours[i];
				RemoveBehaviourFromLists(behaviour);
			}
		}
		
		public virtual void UnregisterBehaviour(GameBehaviour gameBehaviour) {
			RemoveBehaviourFromLists(gameBehaviour);
		}
		
		/// <summary>
		/// Removal shifts later entries down one slot, which the update loops correct for with
		/// their i-- check.
		/// </summary>
		internal virtual void RemoveBehaviourFromLists(GameBehaviour gameBehaviour) {
			if(gameBehaviours.IndexOf(gameBehaviour) != -1) {
				gameBehaviours.RemoveAt(gameBehaviours.IndexOf(gameBehaviour));

				PausableBehaviour pause = gameBehaviour as PausableBehaviour;
				if(pause != null && pausableBehaviours.IndexOf(pause) != -1) {
					pausableBehaviours.RemoveAt(pausableBehaviours.IndexOf(pause));
				}
			}
		}

        /// <summary>
        /// A black 250x90 box in the top-left corner holds three lines: the two list counts and
        /// debugLine.
        /// </summary>
        void OnGUI() {
            if (m_debug) {
                GUI.color = new Color(0, 0, 0, 1f);
                if (debugBackground == null)
                    debugBackground = new Texture2D(1, 1);
                GUI.DrawTexture(new Rect(0, 0, 250, 90), debugBackground);

                GUI.color = new Color(255, 255, 255, 1f);
                GUI.Label(new Rect(5, 5, 250, 25), "Game behaviours managed : " + gameBehaviours.Count);
                GUI.Label(new Rect(5, 30, 250, 35), "Pausable behaviours managed : " + pausableBehaviours.Count);
                GUI.Label(new Rect(5, 55, 250, 35), debugLine);
            }
        }
	}
}

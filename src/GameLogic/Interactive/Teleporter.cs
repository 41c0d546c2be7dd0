/*
 * Implements a two-ended teleporter and the event data it reports. While active, an object
 * entering or staying in the Base/Collider trigger is paused and parked at a far-off point. After
 * teleportationDelay seconds of unpaused time, it is resumed and placed at target's position, and
 * TeleportationStateChanged fires at both the start and the end. ActionTrigger toggles between
 * inactive and active, updating both end sprites and the animator. A level reload reruns Init,
 * which clears the in-transit list and reapplies tpActive. It also sets _reloaded so that waiting
 * transfers stop without delivering their objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Lib.GameEngine.States;
using Lib.Utils;

/// <summary>
/// Carries one start or end notification: which teleporter sent it, whether the moved object is the
/// hero, and the transform of the arrival end.
/// </summary>
public class TeleportationStateChangedEventArgs: EventArgs {
    public TeleportationStateChangedEventArgs(Zalriro.GameLogic.Interactive.Teleporter teleporter, bool isSarting, bool isPlayer, Transform target) {
		this.Teleporter = teleporter;
		this.IsStarting = isSarting;
		this.IsPlayer = isPlayer;
		this.Target = target;
	}
	public Zalriro.GameLogic.Interactive.Teleporter Teleporter { get; private set; }
	/// <summary>
	/// True si c'est début de téléportation, false si c'est fin
	/// </summary>
	/// <value><c>true</c> if is starting; otherwise, <c>false</c>.</value>
	public bool IsStarting { get; private set; }
	/// <summary>
	/// True si le téléporté est le joueur
	/// </summary>
	/// <value><c>true</c> if is player; otherwise, <c>false</c>.</value>
	public bool IsPlayer { get; private set; }
	/// <summary>
	/// Position d'arrivée de la téléportation
	/// </summary>
	/// <value>The target.</value>
	public Transform Target { get; private set; }
}

namespace Zalriro.GameLogic.Interactive {
	public class Teleporter : TriggeredObject {
		/// <summary>
		/// ActionTrigger acts only in the INACTIVE and ACTIVE states. The ACTIVATING and
		/// DESACTIVATING states are set briefly and replaced within the same call.
		/// </summary>
		private const int STATE_ACTIVATING = 1;
		private const int STATE_DESACTIVATING = 2;
		private const int STATE_INACTIVE = 3;
		private const int STATE_ACTIVE = 4;

		/// <summary>
		/// linkerDirection is forward or backward only during a transition and returns to neutral
		/// once SetTpActive or SetTpDesactive runs.
		/// </summary>
		private const float DIRECTION_FORWARD = 1f;
		private const float DIRECTION_BACKWARD = -1f;
		private const float DIRECTION_NEUTRAL = 0f;

		public event EventHandler<TeleportationStateChangedEventArgs> TeleportationStateChanged;

		private Animator tpAnimator;

		private AnimatorStateInfo animState;

		private CollisionTransmitter collisionTransmitter;
		
		private GameObject sourceComponent;
		private GameObject teleportFx;
		private GameObject targetFx;

		/// <summary>
		/// Objects in transit are parked at (500,500) until they are delivered.
		/// </summary>
		private Vector2 moonPosition;

		private tk2dSprite spriteSource;
		private tk2dSprite spriteTarget;
		
		/// <summary>
		/// Holds the objects currently in transit. checkTeleport skips these, so an object that
		/// stays inside the trigger is not sent a second time.
		/// </summary>
		private List<GameObject> elemInTeleportation;
		
		public float teleportationDelay;

		private float timer;

		/// <summary>
		/// Multiplies frame time in EndTeleportation. It is 0 while paused and 1 otherwise, so the
		/// delay counts only unpaused time.
		/// </summary>
		private int ts;

		/// <summary>
		/// tpActive is the start state applied by Init, while _tpActive is the state that gates
		/// teleporting at runtime.
		/// </summary>
		public bool tpActive;

		private bool _tpActive;

		public GameObject target;
		
		public GameObject targetComponent;
		
		public bool _reloaded;

		internal override void VAwake() {
			ts = 1;
			_reloaded = false;
			moonPosition = new Vector2(500, 500);

			// The child paths "Base/Collider" and "Base", and the targetComponent reference, must
			// all exist. Otherwise these lookups throw before base.VAwake runs.
			collisionTransmitter = transform.Find("Base/Collider").gameObject.GetComponent<CollisionTransmitter>();
			collisionTransmitter.TriggerDetected += OnTriggerDetected;
			collisionTransmitter.TriggerStay += OnTriggerStayed;

			sourceComponent = transform.Find("Base").gameObject;

			spriteSource = sourceComponent.GetComponent<tk2dSprite>();
			spriteTarget = targetComponent.GetComponent<tk2dSprite>();

			tpAnimator = GetComponent<Animator>();

			GLLevelStates.instance.OnLevelStateChanged += delegate(LevelState state) {
				if(state == LevelState.Reloaded) {
					Init();
					_reloaded = true;
				}
			};

			base.VAwake();
		}


		internal override void VStart() {
			Init();
		}

		private void Init() {
			elemInTeleportation = new List<GameObject>();

			if (tpActive) {
				AnimateTpActive();
				SetTpActive();
			} else {
				AnimateTpInactive();
				SetTpDesactive();
			}

		}

		private void OnTriggerDetected (Collider2D collider) {
			checkTeleport (collider);
		}

		private void OnTriggerStayed (Collider2D collider) {
			checkTeleport (collider);
		}

		private void checkTeleport (Collider2D collider) {
			if (_tpActive && elemInTeleportation.IndexOf(collider.gameObject) == -1) {
				Teleport(collider.gameObject);
			}
		}


		private void Teleport(GameObject obj) {
			bool isPlayer = false;
			// When a GLHero is found, the hero's own GameObject is what gets tracked, paused and
			// moved.
			var hero = obj.FirstOfType<GLHero>();
			
			if (hero != null) {
				hero.Teleporting = true;
				isPlayer = true;
				obj = hero.gameObject;
			}
			elemInTeleportation.Add(obj);
			
			var savedVelocity = obj.GetComponent<Rigidbody2D>().velocity;
			PausableBehaviour pausableObj = obj.GetComponent<PausableBehaviour> ();
			if (pausableObj == null)
				return;
			GLLevelStates.instance.VPauseBehaviour (pausableObj);
			obj.transform.position = moonPosition;

			AnimateTpRunning();
			_reloaded = false;
			StartCoroutine (EndTeleportation (obj, pausableObj, savedVelocity));

			var args = new TeleportationStateChangedEventArgs(this, true, isPlayer, target.transform);
			OnTeleportationStateChanged(args);
		}

		private IEnumerator EndTeleportation(GameObject obj, PausableBehaviour pausableObj, Vector2 savedVelocity) {
			float timer = 0f;
			// For example, with a delay of 2 at 60 frames per second, delivery happens after about
			// 120 unpaused frames. Paused frames add nothing to the timer.
			while (timer < teleportationDelay) {
				if(_reloaded) {
					yield break;
				}
				timer += Time.deltaTime * ts;
				yield return 0;
			}
			if (!_reloaded) {
				GLLevelStates.instance.VResumeBehaviour(pausableObj);
				float x = target.transform.position.x;
				float y = target.transform.position.y;
				obj.transform.position = new Vector2(x, y);
				elemInTeleportation.Remove(obj);
				
				// The end event reports the player by checking for a GLHero on the delivered
				// object, and the Teleporting flag is cleared through the GLHero singleton.
				var player = obj.GetComponent<GLHero>();
				if(player != null) {
					GLHero.instance.Teleporting = false;
				}
				
				var args = new TeleportationStateChangedEventArgs(this, false, player != null , target.transform);
				OnTeleportationStateChanged(args);
			}
		}
	
		public override void ActionTrigger() {
			switch(objectState) {
			case STATE_INACTIVE:
				ActionActiveTp();
				break;
				
			case STATE_ACTIVE:
				ActionDesactiveTp();
				break;
			}
		}
		
		private void AnimateTpRunning() {
			// Reads layer 0 of animator and fires the Action trigger only when Tp-action is not
			// already playing, so back-to-back teleports do not queue the trigger again.
			animState = animator.GetCurrentAnimatorStateInfo(0);
			
			if (!animState.IsName("Tp-action")) {
				tpAnimator.SetTrigger("Action");
			} 
		}
		
		private void AnimateTpActive() {
			spriteSource.spriteId = spriteSource.GetSpriteIdByName("teleporter-on");
			spriteTarget.spriteId = spriteTarget.GetSpriteIdByName("teleporter-on");
			tpAnimator.SetBool("Running", true);
		}
		
		private void AnimateTpInactive() {
			spriteSource.spriteId = spriteSource.GetSpriteIdByName("teleporter-off");
			spriteTarget.spriteId = spriteTarget.GetSpriteIdByName("teleporter-off");
			tpAnimator.SetBool("Running", false);
		}
		
		/// <summary>
		/// Passes through the activating state straight into the active one within this call,
		/// raising the activating notification before the activated one.
		/// </summary>
		protected void ActionActiveTp() {
			linkerDirection = DIRECTION_FORWARD;
			objectState = STATE_ACTIVATING;
			OnObjectActivating();
			
			AnimateTpActive();
			SetTpActive();
		}
		
		protected void ActionDesactiveTp() {
			linkerDirection = DIRECTION_BACKWARD;
			objectState = STATE_DESACTIVATING;
			OnObjectDesactivating();
			
			AnimateTpInactive();
			SetTpDesactive();
		}
		
		private void SetTpActive () {
			_tpActive = true;
			objectState = STATE_ACTIVE;
			OnObjectActivated();
			linkerDirection = DIRECTION_NEUTRAL;
			ResetIconAngle();
		}
		
		private void SetTpDesactive () {
			_tpActive = false;
			objectState = STATE_INACTIVE;
			OnObjectDesactivated();
			linkerDirection = DIRECTION_NEUTRAL;
			ResetIconAngle();
		}

		internal override void VPause() {
			base.VPause();
			// Freezing ts stops every pending EndTeleportation timer until VResume sets it back to
			// 1.
			ts = 0;
		}

		internal override void VResume() {
			base.VResume();
			ts = 1;
		}

		private void OnTeleportationStateChanged(TeleportationStateChangedEventArgs args) {
			// Copying the delegate to a local first means an unsubscribe made between the null
			// check and the call cannot leave the handler null.
			var handler = TeleportationStateChanged;
			if(handler != null) handler(this, args);
		}
	}
}

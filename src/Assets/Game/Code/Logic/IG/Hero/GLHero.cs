/*
 * Runs the player hero as a HeroState machine fed by physics ticks, input, sensor callbacks and
 * powerups. VGetReferences wires child sensors and powerup components to the handlers here. VAwake
 * sets stats, moves the hero to the "Spawn" object and listens for level start and reload; VStart
 * sets state VOID until the level starts. VFixedUpdate steers and moves while RUNNING, only turns
 * while STOPPED and follows waypoints while PHEROMON. Impacts, obstacles and lost terrain contact
 * move the hero between RUNNING, STOPPED, FALLING, DEAD and VICTORIOUS, and each change is
 * broadcast through OnPlayerStateChanged. Collectables and store purchases reach ConsumePowerup,
 * which reports through OnPowerupConsummed.
 */
using System.Collections.Generic;
using UnityEngine;
using Lib.Utils;
using Lib.InGame.Terrain2D;
using Lib.InGame.Collectables;

using Zalriro.Config;
using Zalriro.GameView.Hero;
using Lib.GameEngine.States;
using Lib.InGame.FX;

namespace Zalriro.GameLogic
{
	public class GLHero : PausableBehaviour
	{
		#region Parameters

		/// <summary>
		/// A landing impact at least this fraction of Resistance raises OnHit; with resistance 4,
		/// impacts from 3 to 4 do.
		/// </summary>
		private const float RATIO_HITFX = 0.75f;
		/// <summary>
		/// m_speed is this plus AddSpeed and sets the velocity magnitude in Move and FollowPath.
		/// </summary>
		private const float BASE_SPEED = 0.8f;
		/// <summary>
		/// Resistance is this plus AddResistance; OnImpact compares the collision's relative speed
		/// against it.
		/// </summary>
		private const float BASE_RESISTANCE = 4f;
		private const float ROTATION_SPEED = 3.23f;
		/// <summary>
		/// Obstacles on this layer kill the hero even while the shield is active.
		/// </summary>
		private const int LAYER_OBSTACLE_PERFORATING = 25;

		// Public
		public static GLHero instance { get; private set; }

		/// <summary>
		/// Setting either value stops an active pheromon.
		/// </summary>
		public bool Teleporting 
		{
			get 
			{
				return m_teleporting;
			}

			set 
			{
				if (m_pheromon.active) 
				{
					m_pheromon.VStop();
				}

				m_teleporting = value;
			}
		}

		public HeroState State { get { return m_state;} }

		public delegate void OnHitHandler();
		public event OnHitHandler OnHit;

		public delegate void OnPlayerStateChangedHandler(HeroState state);
		public event OnPlayerStateChangedHandler OnPlayerStateChanged;

		public delegate void OnLarvaCollectedHandler(int larvaCount, bool colllected);
		public event OnLarvaCollectedHandler OnLarvaCollected;

		public delegate void OnHelpBoxCollectedHandler(string message);
		public event OnHelpBoxCollectedHandler OnHelpBoxCollected;

		public delegate void OnPowerupConsummedHandler(int powerupIndex, bool lauchBonusWheel, bool execute);
		public event OnPowerupConsummedHandler OnPowerupConsummed;

		public delegate void OnPowerupEndedHandler(int powerupIndex);
		public event OnPowerupEndedHandler OnPowerupEnded;

		public delegate void OnPowerupCooldownHandler(int powerupIndex, int seconds);
		public event OnPowerupCooldownHandler OnPowerupCooldown;

		#region Stats

		public float AddSpeed
		{
			get { return _addSpeed; }
			set 
			{ 
				_addSpeed = value;
				// m_speed is recomputed on every set; AddSpeed 0.2 gives speed 1.0.
				m_speed = BASE_SPEED + _addSpeed;
			}
		}
		public float ShieldDurationAdd { get; set; }
		public float Resistance { get; set; }

		public float AddResistance
		{
			get { return _addResistance; }
			set 
			{ 
				_addResistance = value;
				Resistance = BASE_RESISTANCE + _addResistance;
			}
		}

		public float CollectorsZoneMultiplier 
		{
			set 
			{
				// The collector on this GameObject is skipped, so only the child collectors' zones
				// are scaled.
				foreach (GLCollector c in _collectors) 
				{
					if (c == GetComponent<GLCollector>()) 
					{
						continue;
					} 
					else 
					{
						c.SizeMultiplier = value;
					}
				}
			}
		}

		public bool UseAccelero 
		{
			get 
			{
				return m_useAccelero;
			}

			set 
			{
				m_useAccelero = value;
			}
		}

		public Vector3 Position
		{
			get
			{
				return transform.position;
			}
		}

		#endregion

		// Dependencies
		private GVHero m_view;
		private GLBooster m_booster;
		private GLBordersChecker m_borderChcker;
		private GLHourglass m_hourglass;
		private GLShield m_shield;
		private GLToolbox m_toolbox;
		private GLPheromon m_pheromon;
		private HeroState m_state;
		/// <summary>
		/// The state the hero returns to after a fall; Land reads it, and Fall leaves it unchanged.
		/// </summary>
		private HeroState m_plannedState;
		private List<GLEffectPheromon> m_wayPoints;
		/// <summary>
		/// Keeps a larva from raising OnLarvaCollected twice; it is cleared on level reload.
		/// </summary>
		private List<GLLarva> _collectedLarvas;

		// State private
		private Vector2 m_direction;
		/// <summary>
		/// Set to -1, 0 or 1 by ChangeDirection; used only when the accelerometer is off.
		/// </summary>
		private float m_inputDirection;
		private float m_orientation;
		private bool m_teleporting;
		private float m_speed;
		private bool m_useAccelero;
		/// <summary>
		/// Spawn pose captured in VAwake and restored by ResetState.
		/// </summary>
		private Vector3 _position;
		private Quaternion _rotation;
		private Rigidbody2D _body;
		/// <summary>
		/// Velocity from the previous physics tick, restored after touching collectables or larvas
		/// so they do not slow the hero.
		/// </summary>
		private Vector2 _lastVelocity;
		private GLCollector[] _collectors;
		private List<string> _equippedItems;

		// Stats
		private float _addSpeed;
		private float _addResistance;

		#endregion Parameters

		#region Lifecycle (Awake/Start/Update)

		internal void Awake()
		{
			// Each hero that wakes replaces the static instance.
			instance = this;
		}

		internal override void VAwake()
		{
			base.VAwake();

			m_speed = BASE_SPEED + AddSpeed;
			Resistance = BASE_RESISTANCE + AddResistance;

			_equippedItems = new List<string>();

			GLStore.InGameInstance.OnItemEquipped += OnItemEquipped;

			// A GameObject tagged "Spawn" must exist, or this line fails.
			transform.position = GameObject.FindGameObjectWithTag("Spawn").transform.position;
			_position = transform.position;
			_rotation = transform.rotation;

			_body = GetComponent<Rigidbody2D>();
			_collectedLarvas = new List<GLLarva>();

			// On Started the hero runs or falls; on Reloaded it resets and runs again.
			GLLevelStates.instance.OnLevelStateChanged += 
				(LevelState levelState) => 
				{
					switch (levelState) 
					{
						case LevelState.Started:
							OnStartLevel();
							break;

						case LevelState.Reloaded:
							ResetState();
							break;
					}
				};
		}

		protected override void VGetReferences()
		{
			m_view = GameObjectUtils.GetComponent<GVHero>(gameObject);
			m_booster = GameObjectUtils.GetComponent<GLBooster>(gameObject);

			// GLCore
			GLCore core = GetComponent<GLCore>();
			core.OnEndReached += OnEndReached;
			core.OnImpact += OnImpact;


			// GLBordersChecker
			m_borderChcker = transform.Find("Sensors/Borders checker").GetComponent<GLBordersChecker>();
			m_borderChcker.OnLoseTerrainContact += OnLoseTerrainContact;

			// GLCollector
			_collectors = GetComponentsInChildren<GLCollector>();

			foreach (GLCollector collector in _collectors) 
			{
				collector.OnObjectCollected += OnObjectCollected;
			}

			// GLObstaclesChecker
			GLObstaclesChecker[] obstaclesCheckers = GetComponentsInChildren<GLObstaclesChecker>();

			for (int i = 0; i < obstaclesCheckers.Length;i++) 
			{
				obstaclesCheckers[i].OnObstacleTouched += OnObstacleTouched;
			}

			// GLHourglass
			m_hourglass = transform.Find("Powerups").GetComponent<GLHourglass>();
			m_hourglass.OnBonusEnded += OnPowerupHasEnded;
			m_hourglass.OnCooldown += OnBonusCooldown;

			// GLShield
			m_shield = transform.Find("Powerups/Shield").GetComponent<GLShield>();
			m_shield.OnBonusEnded += OnPowerupHasEnded;
			m_shield.OnCooldown += OnBonusCooldown;

			// GLToolbox
			m_toolbox = transform.Find("Powerups").GetComponent<GLToolbox>();

			// GLPheromon
			m_pheromon = transform.Find("Powerups/Pheromon").GetComponent<GLPheromon>();
			m_pheromon.OnBonusEnded += OnPowerupHasEnded;
		}

		internal override void VStart()
		{
			// A store purchase is consumed immediately, with "GUI" as its source.
			GLStore.InGameInstance.OnVirtualItemPurchased += 
				(string itemId, int priceInCrystals) => 
				{
					OnItemPurchased(itemId);
				};

			m_direction = new Vector2();
			m_wayPoints = new List<GLEffectPheromon>();

			// Stays VOID, so VFixedUpdate does nothing, until OnStartLevel runs.
			m_state = HeroState.VOID;
		}

		internal override void VFixedUpdate()
		{
			switch (m_state) 
			{
				case HeroState.RUNNING:
					Move(Rotate());
					break;

				case HeroState.STOPPED:
					Rotate();
					break;

				case HeroState.PHEROMON:
					FollowPath();
					break;

				default:
					break;
			}

			// Saved after this tick's movement, so collision handlers can restore it.
			_lastVelocity = _body.velocity;
		}

		#endregion Lifecycle (Awake/Start/Update)

		#region Functional methods

		/// <summary>
		/// A shield blocks restarting the motor. When the hero is FALLING, TurnOff only records
		/// STOPPED as the planned state; FALLING is restored, so the hero lands stopped.
		/// </summary>
		public void ToggleMotor()
		{
			if (m_state.Equals(HeroState.STOPPED) && m_shield.active == false)
			{
				TurnOn();
			}
			else if (m_state.Equals(HeroState.RUNNING))
			{
				TurnOff();
			}
			else if (m_state.Equals(HeroState.FALLING) && ! m_plannedState.Equals(HeroState.STOPPED))
			{
				TurnOff();
				m_state = HeroState.FALLING;
			}
		}

		public void ChangeDirection(int direction)
		{
			m_inputDirection = direction;
		}

		public void CollectObject (Collectable collectable)
		{
			OnObjectCollected(collectable, false);
		}

		/// <summary>
		/// Unknown item ids are ignored.
		/// </summary>
		public void OnItemPurchased(string itemId)
		{
			switch (itemId) {

			case "bonus.freeze":
				ConsumePowerup(GLConstants.BONUS_SABLIER, "GUI");
				break;

			case "bonus.pheromon":
				ConsumePowerup(GLConstants.BONUS_PEREMOMON, "GUI");
				break;

			case "bonus.shield":
				ConsumePowerup(GLConstants.BONUS_DIGGINGINFINITE, "GUI");
				break;

			case "bonus.toolbox":
				ConsumePowerup(GLConstants.BONUS_TOOLBOX, "GUI");
				break;

			case "bonus.refillBar":
				ConsumePowerup(GLConstants.BONUS_REFILLBAR, "GUI");
				break;

			case "bonus.freecam":
				ConsumePowerup(GLConstants.BONUS_FREECAM, "GUI");
				break;
			}
		}

		/// <summary>
		/// Any other index, including refill and freecam, reports false.
		/// </summary>
		public bool IsPowerupActive (int powerupIndex)
		{
			switch (powerupIndex) 
			{
				case GLConstants.BONUS_SABLIER:
					return m_hourglass.active;

				case GLConstants.BONUS_DIGGINGINFINITE:
					return m_shield.active;

				case GLConstants.BONUS_TOOLBOX:
					return m_toolbox.active;

				case GLConstants.BONUS_PEREMOMON:
					return m_pheromon.active;

				default:
					return false;
			}
		}

		#endregion

		#region Functions

		public void TurnOn()
		{
			m_state = HeroState.RUNNING;
			m_plannedState = HeroState.RUNNING;

			// Zero gravity keeps the running hero on the heading set by Move.
			_body.gravityScale = 0f;
			_body.velocity = Vector3.zero;
			_body.angularVelocity = 0f;

			RaiseStateEvent();
		}

		public void TurnOff()
		{
			// Gravity is reduced but velocity is kept, so a stopped hero drifts down slowly.
			_body.gravityScale = 0.45f;
			m_state = HeroState.STOPPED;
			m_plannedState = HeroState.STOPPED;

			RaiseStateEvent();
		}

		void ResetState()
		{
			_collectedLarvas.Clear();
			m_teleporting = false;
			transform.position = _position;
			transform.rotation = _rotation;
			_body.isKinematic = false;
			_body.gravityScale = 1f;
			_body.velocity = Vector2.zero;
			_body.angularVelocity = 0;
			m_orientation = 0;

			// Running powerups are stopped before the equipped items' modifiers are applied again.
			if (m_shield.active) 
			{
				m_shield.VStop();
			}

			if (m_hourglass.active) 
			{
				m_hourglass.VStop();
			}

			if (m_pheromon.active) 
			{
				m_pheromon.VStop();
			}

			if (m_toolbox.active) 
			{
				m_toolbox.VStop();
			}

			foreach (string itemId in _equippedItems) 
			{
				m_booster.ApplyModifier(itemId);
			}

			// TurnOn overrides the gravity of 1 set above with 0.
			TurnOn();
		}

		#endregion Functions

		#region Events handlers

		#region Instance

		void OnItemEquipped (string item, string spriteIG, string spriteMenu, string category, bool log)
		{
			// Recorded so ResetState can reapply the item's modifier after a reload.
			_equippedItems.Add(item);
			m_view.EquipItem(spriteIG, category);

			m_booster.ApplyModifier(item);
		}

		#endregion Instance

		#region Interactions with GVHero

		public void StartPheromon(List<GLEffectPheromon> m_wayPoints)
		{
			// The parameter shadows the field of the same name; the given list is stored as the
			// path.
			this.m_wayPoints = m_wayPoints;
			m_pheromon.FollowPath();

			// TurnOn clears velocity and raises a RUNNING event, and a PHEROMON event follows.
			TurnOn();
			_body.gravityScale = 0f;

			m_state = HeroState.PHEROMON;
			RaiseStateEvent();
		}

		private void FollowPath()
		{
			// A waypoint counts as reached within 0.05 units on both axes; it is stopped and
			// removed.
			if (Mathf.Abs(transform.position.x - m_wayPoints[0].transform.position.x) < 0.05f)
				if (Mathf.Abs(transform.position.y - m_wayPoints[0].transform.position.y) < 0.05f)
				{
					m_wayPoints[0].VStop();
					m_wayPoints.RemoveAt(0);
				}

			if (m_wayPoints.Count > 0)
			{
				Vector2 vector = (m_wayPoints[0].transform.position - transform.position);
				
				_body.velocity = vector.normalized * m_speed;

				// The angle is measured from straight down and takes the sign of x: the vector (1,
				// 0) gives 90 and (-1, 0) gives -90.
				float angle = Vector2.Angle(Vector3.down, vector) * Mathf.Sign(vector.x);
				
				// At a 0.02 s tick the lerp factor is 0.24, so the heading eases toward the path.
				transform.eulerAngles = new Vector3(0f, 0f, Mathf.LerpAngle(transform.eulerAngles.z, angle, Time.fixedDeltaTime * 12f));
			}
			else
			{
				StopPheromon();
			}
		}
		
		private void Move (Quaternion rotation)
		{
			// Angle 0 gives velocity (0, -speed), straight down; angle 90 gives (speed, 0).
			m_direction.y = Mathf.Cos(rotation.eulerAngles.z * Mathf.Deg2Rad) * -m_speed;
			m_direction.x = Mathf.Sin(rotation.eulerAngles.z * Mathf.Deg2Rad) * m_speed;

			_body.velocity = m_direction;
		}

		private Quaternion Rotate()
		{
			// Lerp factor; at a 0.02 s tick with no tilt it is about 0.065.
			float speed = ROTATION_SPEED * (Mathf.Abs(Input.acceleration.x) + 1) * Time.fixedDeltaTime;

			if (Input.GetAxis("Horizontal") != 0)
			{
				// Keyboard input sets the orientation in either mode.
				m_orientation = Input.GetAxis("Horizontal");
			}

			if (UseAccelero == true)
			{
				if (Input.acceleration.x != 0)
				{
					m_orientation = Input.acceleration.normalized.x;
				}
			}
			else
			{
				if (m_inputDirection == 1)
				{
					// Buttons move the orientation by 1.5 per second, and a factor of 1 then snaps
					// the rotation without easing.
					m_orientation += 1.5f * Time.fixedDeltaTime;
				}

				if (m_inputDirection == -1)
				{
					m_orientation -= 1.5f * Time.fixedDeltaTime;
				}

				if (m_inputDirection != 0) 
				{
					speed = 1;
				}

				m_orientation = Mathf.Clamp(m_orientation, -0.7f, 0.7f);
			}

			// Orientation maps to degrees: 0.7 gives 63, which is clamped to 60.
			float angle = -m_orientation * -90;
			angle = Mathf.Clamp(angle, -60, 60);

			Quaternion newRotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0f, 0f, angle)), speed);

			transform.rotation = newRotation;

			return newRotation;
		}

		private void OnStartLevel()
		{
			// The hero starts running when the border sensor touches terrain, and falls otherwise.
			if (m_borderChcker.touching)
			{
				TurnOn();
			}
			else 
			{
				Fall();
			}
		}

		/// <summary>
		/// Handles the collection of a game object wich is a Collectable.
		/// Used by Collectors and OnCollectListeners
		/// </summary>
		/// <param name="collectable">Collected object.</param>
		private void OnObjectCollected(Collectable collectable, bool collision)
		{
			// Paused collection is ignored entirely, before VCollect.
			if (m_paused == true) 
			{
				return;
			}

			collectable.VCollect();

			// Larvas requieres special consideration, in order to not trigger several events for the same Larva
			if (collectable.GetType().Equals(typeof(GLLarva))) 
			{
				GLLarva larva = collectable as GLLarva;

				if (_collectedLarvas.Contains(larva)) 
				{
					// A duplicate larva also returns early, skipping the velocity restore below.
					return;
				}

				_collectedLarvas.Add(larva);

				if (OnLarvaCollected != null) 
				{
					// Reports one more than the count currently held by GLScores.
					OnLarvaCollected (GLScores.instance.collectedLarvas + 1, false);
				}
			}

			if (collectable.GetType().Equals(typeof(GLHelpBox))) 
			{
				if (OnHelpBoxCollected != null) 
				{
					GLHelpBox helpBox = collectable as GLHelpBox;
					OnHelpBoxCollected (helpBox.message);
				}
			}

			if (collectable.GetType().Equals(typeof(GLPowerupBox))) 
			{
				GLPowerupBox powerupBox = collectable as GLPowerupBox;
				ConsumePowerup(powerupBox.bonusToConsume, "box");
			}

			if (collision) 
			{
				_body.velocity = _lastVelocity;
			}
		}

		void OnObstacleTouched (GLObstacle obstacle)
		{
			if (m_state != HeroState.VICTORIOUS && m_state != HeroState.DEAD)
			{
				// The shield protects except against the perforating layer.
				if (m_shield.active == false || obstacle.gameObject.layer.Equals(LAYER_OBSTACLE_PERFORATING))
				{
					if (m_paused == false)
					{
						Explode();
					}
				}
			}
		}

		void OnLoseTerrainContact ()
		{
			// Only grounded states fall; a hero that is FALLING, DEAD or in PHEROMON is left
			// alone.
			if (m_state.Equals(HeroState.RUNNING) || m_state.Equals(HeroState.STOPPED))
			{
				Fall();
			}
		}

		void OnImpact (GameObject otherObject, Collision2D collision)
		{
			Terrain2D terrain2D = GameObjectUtils.FirstAncestorOfType<Terrain2D>(otherObject);

			if (collision != null) 
			{
				Particle2D particle = collision.gameObject.GetComponent<Particle2D>();
				GLLarva larva = GameObjectUtils.FirstOfType<GLLarva>(otherObject);

				// Particle contacts are ignored, and larva contacts only restore the previous
				// velocity.
				if (particle != null) 
				{
					return;
				}
				else if (larva != null) 
				{
					_body.velocity = _lastVelocity;
				}
				else 
				{
					float impact = collision.relativeVelocity.magnitude;

					// With resistance 4: an unshielded falling hero explodes at impact 5, gets
					// OnHit and lands at 3.5, and simply lands at 2. A running hero never explodes
					// from an impact, and at impact 5 it does not dig either.
					if (impact > Resistance)
					{
						if (m_state != HeroState.VICTORIOUS && m_state != HeroState.DEAD && m_state != HeroState.RUNNING && !m_shield.active)
						{
							Explode();
						}
					}
					else
					{
						if (m_state == HeroState.FALLING)
						{
							if (impact >= (RATIO_HITFX * Resistance) && m_shield.active == false) 
							{
								if (OnHit != null) 
								{
									OnHit();
								}
							}

							Land();
						}
						else if (m_state == HeroState.RUNNING && terrain2D != null)
						{
							Dig(otherObject);
						}
					}
				}
			} 
			else 
			{
				// Impacts reported without collision data only dig terrain.
				if (terrain2D != null)
				{
					Dig(otherObject);
				}
			}
		}

		void OnEndReached()
		{
			if (m_state != HeroState.DEAD && m_state != HeroState.VICTORIOUS)
			{
				m_state = HeroState.VICTORIOUS;
				RaiseStateEvent();
			}
		}

		void Dig(GameObject border)
		{
			// Digs at the border sensor's position, not at the hero's center.
			GLTerrain.instance.ShipDig(border, m_borderChcker.transform.position);
		}

		void Fall()
		{
			// m_plannedState is left as is, so Land restores the pre-fall mode.
			_body.gravityScale = 0.45f;
			m_state = HeroState.FALLING;
			RaiseStateEvent();
		}

		void Land()
		{
			if (m_plannedState.Equals(HeroState.RUNNING))
			{
				TurnOn();
			}
			else
			{
				TurnOff();
			}
		}

		/// <summary>
		/// Hero explodes when it impacts some terrain at too much relative velocity
		/// </summary>
		void Explode()
		{	
			// Listeners see a STOPPED event followed by a DEAD event.
			TurnOff();
			m_state = HeroState.DEAD;
			RaiseStateEvent();
		}

		#endregion Interactions with GVHero

		#region Interactions with Game components

		void ConsumePowerup(int bonusIndex, string from)
		{
            // A dead hero consumes nothing and raises no event.
            if (!m_state.Equals(HeroState.DEAD))
            {
				// execute is false when the powerup has just started and true when it was already
				// active. The wheel flag is cleared for toolbox, pheromon and refill.
				bool lauchBonusWheel = true;
				bool execute = false;

				switch (bonusIndex)
                {
					case GLConstants.BONUS_SABLIER:
						execute = ConsumeHourglass(from);
						break;

					case GLConstants.BONUS_DIGGINGINFINITE:
						execute = ConsumeShield(from);
						break;

					case GLConstants.BONUS_TOOLBOX:
						execute = ConsumeToolbox();
						lauchBonusWheel = false;
						break;

					case GLConstants.BONUS_PEREMOMON:
						execute = ConsumePheromon();
						lauchBonusWheel = false;
						break;

					case GLConstants.BONUS_REFILLBAR:
						execute = ConsumeShovel();
						lauchBonusWheel = false;
						break;

                    default:
                        break;
                }

				if (OnPowerupConsummed != null) 
				{
					OnPowerupConsummed(bonusIndex, lauchBonusWheel, execute);
				}
            }
		}

        private bool ConsumeHourglass(string from)
        {
            if (!m_hourglass.active)
            {
                m_hourglass.VPlay(Ship.HOURGLASS_DURATION);
				return false;
			}
            else if (from.Equals("box"))
            {
                // A box refreshes a running hourglass; a purchase while active only reports true.
                m_hourglass.VReset();
            }

			return true;
        }

        private bool ConsumeShield(string from)
        {
            if (!m_shield.active)
            {
				m_shield.VPlay(Ship.SHIELD_DURATION_BASE + ShieldDurationAdd);

				// Shield and pheromon exclude each other: starting either stops the other.
				if (m_pheromon.active)
                {
					m_pheromon.VStop();
				}

				return false;
			}
            else if (from.Equals("box") || m_shield.GetRemainingTime() <= 1)
            {
				m_shield.VReset();
			}

			return true;
		}

        private bool ConsumeToolbox()
        {
			if (!m_toolbox.active)
            {
                m_toolbox.VPlay();
				return false;
			}

			return true;
        }

        private bool ConsumePheromon()
        {
            if (!m_pheromon.active)
            {
                m_pheromon.VPlay();

                if (m_shield.active)
                {
                    m_shield.VStop();
                }

				return false;
            }
            else
            {
                // An active pheromon is always reset, whatever the source.
                m_pheromon.VReset();
				return true;
            }
        }

        private bool ConsumeShovel()
        {
            // The gauge resets only without a shield; either way false is returned.
            if (!m_shield.active)
            {
                GLTerrain.instance.ResetJauge();
				return false;
			}

			return false;
		}

		void StopPheromon()
		{
			m_wayPoints.Clear();
			m_pheromon.VStop();

			// Ending the path drops the hero to falling or running, depending on terrain contact.
			if (m_borderChcker.touching == false)
			{
				Fall();
			}
			else
			{
				TurnOn();
			}
		}

		void OnBonusCooldown(int powerupIndex, int seconds)
		{
			if (OnPowerupCooldown != null) 
			{
				OnPowerupCooldown(powerupIndex, seconds);
			}
		}

		void OnPowerupHasEnded(int powerupIndex)
		{
			if (OnPowerupEnded != null) {
				OnPowerupEnded(powerupIndex);
			}
		}

		#endregion Interactions with the Game

		#region Event raisers

		/// <summary>
		/// Updates the state of the game controller after a new state is set. Used internallly
		/// </summary>
		void RaiseStateEvent()
		{
			// Always sends m_state, so callers set the state before raising the event.
			if (OnPlayerStateChanged != null) 
			{
				OnPlayerStateChanged(m_state);
			}
        }

        #endregion Event raisers

        #endregion Events handlers
    }
}

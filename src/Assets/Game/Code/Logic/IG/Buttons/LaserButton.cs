/*
 * A button driven by contact from any collider in its trigger: each stay callback stamps the time,
 * and the first one calls ActionTrigger unless paused. VUpdate calls ActionTrigger again once no
 * stay callback has come for more than MAX_IDLE_TIME seconds, which treats the contact as ended.
 */
using UnityEngine;

namespace Zalriro.GameLogic.Interactive.Button
{
	public class LaserButton : GeneralButton
	{
		private const string SPRITE_LASER_BUTTON_ON = "laser-button-base-on";
		private const string SPRITE_LASER_BUTTON_OFF = "laser-button-base-off";
		/// <summary>
		/// Seconds without a stay callback before contact counts as lost; e.g. last stay at 3.00
		/// and time 3.06 gives 0.06 &gt; 0.05, so VUpdate fires.
		/// </summary>
		private const float MAX_IDLE_TIME = 0.05f;
		private const string LASER_SENSOR = "LaserSensor";

		private float m_lastIn;
		private bool m_entered;

		protected override void VGetReferences()
		{
			base.VGetReferences();

			m_tk2dSprite = GetComponent<tk2dSprite>();
		}

		internal override void VAwake()
		{
			base.VAwake();
		
			GLLevelStates.instance.OnLevelStateChanged += 
				(LevelState state) => 
				{
					if (state == LevelState.Reloaded) {
						// Restamping on reload keeps a stale time from firing the release check
						// immediately.
						m_lastIn = Time.time;
					}
				};
		}

		internal override void VStart ()
		{
			base.VStart ();
			m_entered = false;
			m_lastIn = 0;
		}

		internal override void VUpdate()
		{
			base.VUpdate();

			// solution pour les laser button / to manage case when hero is not anymore contacting laser button collider 
			if (Time.time - m_lastIn > MAX_IDLE_TIME && m_entered && m_paused == false) {

				m_entered = false;
				ActionTrigger();
			}
		}

		private void OnTriggerStay2D(Collider2D collider) 
		{
			m_lastIn = Time.time;
			if (m_entered == false) {
				if (m_paused == false) {
					ActionTrigger();
				}
				m_entered = true;
			}
		}

		protected override void SetOn()
		{
			m_tk2dSprite.spriteId = m_tk2dSprite.GetSpriteIdByName(SPRITE_LASER_BUTTON_ON);
			// SetOn and SetOff keep m_entered matching the shown sprite, so the trigger and idle
			// checks agree with it.
			m_entered = true;
		}

		protected override void SetOff()
		{
			m_entered = false;
			m_tk2dSprite.spriteId = m_tk2dSprite.GetSpriteIdByName(SPRITE_LASER_BUTTON_OFF);
		}
	}
}

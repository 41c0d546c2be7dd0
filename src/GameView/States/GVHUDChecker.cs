/*
 * Decides which in-game HUD elements are visible. InitState and tutorial help messages set flags
 * for the controls, motor, digging bar and crystal counter; ShowHUD shows only the flagged ones,
 * while HideHUD hides all of them. InitState also sets up the start panel's preview button, text
 * and intro by level number. The JaugeLevel setter spawns a one-time digging-bar helper when the
 * gauge drops to zero, and that helper is removed by a timed delay or by Reset.
 */
using Lib.GameEngine.States;
using Zalriro.GameView.HUD.Controls;
using UnityEngine;
using Lib.Utils;
using Zalriro.GameLogic;
using Zalriro.GameView.Misc;
using Lib.InGame.Utils;
using Lib.Utils.Timer;
using Zalriro.GameView.HUD;

namespace Zalriro.GameView.States
{
	public class GVHUDChecker : GameBehaviour
	{
		//
		// Tutorial
		
		public Follow _diggingBarHelperPrefab;
		/// <summary>
		/// Non-null only while a helper instance is pending destruction.
		/// </summary>
		Delay _diggingTutoDelay;
		/// <summary>
		/// Holds the previous gauge value so that only a change from nonzero to zero triggers the
		/// tutorial.
		/// </summary>
		float _oldValue = 0;
		
		// Component references to control HUD
		public GVPlayerControls m_playerControls;
		private IGVControls m_controls;
		private IGVDiggingBar m_diggingBar;
		private IGVMotor m_motor;
		private GVCrystalsCounter m_counter;
		
		// Components reference for preview tutorial
		private GameObject m_previewButton;
		private GameObject m_previewText;
		private GameObject m_previewIntro;
		private GameObject m_startButton;
		private GVPanelStart _panelStart;
		
		// Setters
		public float JaugeLevel
		{
			set
			{
				// For example, 0.3 then 0 creates the helper, but 0 followed by 0 does not.
				if (value == 0 && _oldValue != 0)
				{
					CreateDiggingBarTutorial ();
				}
				_oldValue = value;
			}
		}
		
		// HUD state info
		public bool m_displayControls = true;
		public bool m_displayCounter=false;
		public bool m_displayBar=false;
		public bool m_displayMotor=false;
		public bool _useAccelerometer = false;
		
		protected override void VGetReferences ()
		{
			m_diggingBar = transform.Find("UI Ingame/Top/Digging bar").GetComponent<GVDiggingBar>();
			m_controls = transform.Find("UI Ingame/Top/Controls").GetComponent<GVControls>();
			m_motor = transform.Find("UI Ingame/Bottom/Motor").GetComponent<GVMotor>();
			m_counter = transform.Find("UI Ingame/Top/Crystal counter").GetComponent<GVCrystalsCounter>();
			
			m_previewButton = GameObject.FindObjectOfType<GVPanelStart>().transform.Find("Free Cam").gameObject;
			m_previewText = GameObject.FindObjectOfType<GVPanelStart>().transform.Find("Text until lvl9").gameObject;
			m_previewIntro = GameObject.FindObjectOfType<GVPanelStart>().transform.Find("Preview intro").gameObject;
			m_startButton = GameObject.FindObjectOfType<GVPanelStart>().transform.Find("Start Game").gameObject;
			
			_panelStart = GameObjectUtils.FindObjectOfType<GVPanelStart>();
		}
		
		// This method is called when we start a new level, it initialized HUD display
		public void InitState(string levelId)
		{
			m_previewIntro.SetActive (false);
			m_previewText.SetActive (false);
			
			int level;
			// A non-numeric id becomes 999, which passes every threshold below.
			if (!int.TryParse (levelId, out level))
			{
				level = 999;
			}
			if (level == 101)
			{
				// On level 101 the controls show only if a player-controls preference has already
				// been saved.
				m_displayControls = (PlayerPrefs.GetInt(LibUtilConstants.DEFAULT_PLAYER_CONTROLS_PREFS, -1) != -1);
			}
			if (level >= 106)
			{
				m_displayMotor = true;
			}
			if (level >= 108)
			{
				m_displayBar = true;
				m_displayCounter = true;	
			}
			// If the preference is absent it reads as deactivated, so level 111 shows the preview
			// intro in place of the start button until the preference changes.
			if (level == 111 && PlayerPrefs.GetString(GLConstants.TUTOPREVIEW_ACTIVATED, 
	                                                  GLConstants.TUTOPREVIEW_DEACTIVATED) == GLConstants.TUTOPREVIEW_DEACTIVATED)
			{
				m_startButton.SetActive (false);
				m_previewIntro.SetActive (true);
				_panelStart.IsTutoLevel = true;
			}
			else
			{
				m_startButton.SetActive (true);
				m_previewIntro.SetActive (false);
				_panelStart.IsTutoLevel = false;
			}
			// From level 111 the preview button is offered; below that, the explanatory text is
			// shown in its place.
			if (level >= 111)
			{
				m_previewButton.SetActive(true);
			}
			else
			{
				m_previewText.SetActive (true);
				m_previewButton.SetActive (false);
			}
		}
		
		// This method is called when a new tutorial DecalObject is encountered
		public void HandleTutorial(string message)
		{
			if (message.Equals (GLConstants.HELP_MOTOR))
			{
				m_displayMotor = true;
			}
			else if (message.Equals (GLConstants.HELP_NEWBAR))
			{
				m_displayBar = true;
				m_displayCounter = true;
			}	
			ShowHUD ();
		}
		
		// This method is called when a new powerup is used by the player
		public void HandlePowerupTutorial(int index)
		{
			try
			{
				// A MissingComponentException from the lookup or launch is swallowed, so consuming
				// the powerup continues without a tutorial.
				GVTutorialPowerup tutoPower = GameObjectUtils.FindObjectOfType<GVTutorialPowerup>();
				tutoPower.Launch(index);
			}
			catch (MissingComponentException) {}
		}
		
		public void HideHUD()
		{
			m_controls.Hide();
			m_playerControls.Hide();
			m_diggingBar.Hide();
			m_counter.Hide();
			m_motor.Hide();
		}
		
		public void ShowHUD()
		{
			m_controls.Show();
			// The player controls need both button mode and the display flag; m_controls is always
			// shown.
			if (!_useAccelerometer && m_displayControls)
			{
				m_playerControls.Show ();
			}
			if (m_displayMotor)
			{
				m_motor.Show();
			}
			if (m_displayBar)
			{
				m_diggingBar.Show();
			}
			if (m_displayCounter)
			{
				m_counter.Show();
			}
			
		}
		
		public void Reset()
		{
			if (_diggingTutoDelay != null)
			{
				// This cancels a pending helper delay, as on level reload.
				TimerUtil.instance.RemoveDelay(_diggingTutoDelay,true);
			}
		}
		
		//** INTERNAL CODE
		
		void CreateDiggingBarTutorial()
		{
			// The saved key makes the helper appear at most once per stored preferences.
			if (PlayerPrefs.GetInt(GVConstants.DIGGING_DONE, -1) != -1)
			{	
				return;
			}
			
			Follow tuto = Follow.Instantiate(_diggingBarHelperPrefab) as Follow;
			tuto.target = Camera.main.gameObject;
			
			// The helper destroys itself and clears the handle after a delay of 5.
			_diggingTutoDelay = TimerUtil.instance.CreateDelay(5,delegate{
				Destroy (tuto.gameObject);
				_diggingTutoDelay = null;
			});
			
			PlayerPrefs.SetInt(GVConstants.DIGGING_DONE, 1);
		}
	}
}

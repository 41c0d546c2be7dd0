/*
 * Drives the main menu screen by turning Facebook, localization and navigation events into
 * triggers and bools on the view's animator, scattering collectable crystals and counting them
 * down. It forwards crystal and GPS requests to whoever subscribes. VAwake resets the menu state
 * and wires the subscriptions, and VStart hooks the Settings and Languages popups. The navigation
 * callback for the animator's "Main idle pose" state is the hub: it marks the menu as reached,
 * opens a deferred GPS confirm, starts the crystal tutorial and counts launches.
 */
using UnityEngine;
using Zalriro.Config;
using Zalriro.GameLogic;
namespace Zalriro.GameView.Menu
{
	public class GVViewMain : GVView
	{
		#region private attributes
	   
		/// <summary>
		/// Half-ranges used by PopCrystals: crystals land within ±2.5 horizontally and ±0.4
		/// vertically of the crystals zone, and tilt from -20 to 20+8 = 28 degrees.
		/// </summary>
		const float hBounds = 2.5f;
		const float vBounds = 0.4f;
		const float rBounds = 20f;
	   
		// the state of the menu
		private bool inMainMenu = false;
		/// <summary>
		/// Set when ShowConfirmGPS is called before the idle pose was reached; it is consumed and
		/// cleared the next time that state is entered.
		/// </summary>
		private bool showGPSConfirm = false;
		private bool _GPSAuthenticated;
		/// <summary>
		/// True only between a login request from ACT_GPSLogin and the next authenticated update,
		/// so the "Google play" panel opens by itself just after a login the user asked for.
		/// </summary>
		private bool _loginAction;
		#endregion

		#region public attributes

		//Buttons
		public GameObject _GPSButton;
		public GameObject _promoBadge;
		#endregion
	   
	   	public event System.EventHandler<GPSActionEventArgs> GPSAction;

		public bool GPSAuthenticated
		{
			set
			{
				// Example: after ACT_GPSLogin sets _loginAction, a true value opens the panel once
				// and clears the flag; a true value with no pending login only stores the state,
				// which ACT_GPSLogin reads to toggle the panel instead of logging in.
				_GPSAuthenticated = value;
				if(_GPSAuthenticated && _loginAction)
				{
					_animator.SetBool("Google play", true);
					_loginAction = false;
				}
			}
		}

		#region MonoBehaviour's methods
		#region Action Events
		#endregion
		#endregion
		#region..........Methods

		/// <summary>
		/// This method is executed before the INITIAL screen of the game is shown
		/// use it to initialize anything that must happen only once, i.e. cache references
		/// ATTENTION: avoid self state changes, i.e. to the same state
		/// </summary>
		internal override void VAwake()
		{
			base.VAwake();
			inMainMenu = false;
			showGPSConfirm = false;
			_loginAction = false;
			_crystalsOnFloor = 0;
			// True when the view awakes within the first two seconds of play time; the launch
			// counter in the navigation callback only counts while this is set.
			_justLaunched = Time.time <= 2f;

			/*  ANY EVENT THAT HAPPENED BEFORE THIS LINE WILL NOT HAVE SUBSCRIBERS YET   */

			GLFacebookManager.instance.OnFacebookLogged += delegate (GLFacebookProfile facebookProfile) {
				// Each Facebook outcome maps to one animator trigger, Connected, Disconnected or
				// Connection failed; the profile and error details are not used.
				_animator.SetTrigger("Connected");
			};
			GLFacebookManager.instance.OnFacebookDisconnected += delegate() {
				_animator.SetTrigger("Disconnected");
			};
			GLFacebookManager.instance.OnFacebookError += delegate(int errorType, string message) {
				_animator.SetTrigger("Connection failed");
			};

			Lib.Localization.Localize.instance.OnLanguageChanged += delegate(string language) { 
				// The sprite name is the language in lower case, e.g. "FR" gives "flag-fr"; the
				// path must match the hierarchy, or Find returns null and GetComponent throws.
				tk2dSprite flag =  transform.Find("Top Panel/Settings/Language/Button/Flag/Selected flag").GetComponent<tk2dSprite>();
				flag.SetSprite("flag-"+language.ToLower());
			};

			GVNavigationManager.Instance.ViewNodeEntered += delegate(object sender, StateChangedEventArgs e) {
				// Compared against shortNameHash, so the state name must match the animator state
				// exactly, without a layer prefix.
				int mainIdleHash = Animator.StringToHash("Main idle pose");
				if(mainIdleHash == e.StateInfo.shortNameHash)
				{
					CheckCrystalsTuto();
					inMainMenu = true;
					// A confirm requested while the menu was still animating in opens now, once.
					if(showGPSConfirm)
					{
						GVNavigationManager.OpenPopup(Popup.ConfirmGPS);
						showGPSConfirm = false;
					}
				}

				if(mainIdleHash == e.StateInfo.shortNameHash && _justLaunched)
				{
					_justLaunched = false;
					int launchCount = PlayerPrefs.GetInt("37e0afc1478ea019050eef4903bb25cf", 0);
					launchCount++;
					// The rate popup opens only on the launch that brings the stored count to
					// exactly 7: stored 6 becomes 7 and opens it, later launches pass 7 and never
					// match again.
					if(launchCount == 7)
						GVNavigationManager.OpenPopup(Popup.Rate);
					PlayerPrefs.SetInt("37e0afc1478ea019050eef4903bb25cf", launchCount);
				}
			};


			// The GPS button starts visible and the promo badge hidden until Promo is set.
			_GPSButton.SetActive(true);
			_promoBadge.SetActive(false);
		}

		/// <summary>
		/// This method is executed before the screen is shown to the user
		/// use it to execute any action that needs to happen when the screen is shown
		/// i.e. register for the backbutton
		/// ATTENTION: avoid self state changes, i.e. to the same state
		/// </summary>
		internal override void VStart()
		{
			base.VStart();
			// Hiding either the Languages or the Settings popup closes the Parameters panel;
			// becoming visible is ignored by the early return.
			GVPopup currentPopup = GVNavigationManager.GetPopup(Popup.Languages);
			currentPopup.VisibilityChanged += delegate(object sender, PopupVisibilityChangedEventArgs e) {
				if(e.Visible == true)
					return;
				
				_animator.SetBool("Parameters", false);
			};
			currentPopup = GVNavigationManager.GetPopup(Popup.Settings);
			currentPopup.VisibilityChanged += delegate(object sender, PopupVisibilityChangedEventArgs e) {
				if(e.Visible == true)
					return;
				
				_animator.SetBool("Parameters", false);
			};

		}


		#region Crystals
		
		/// <summary>
		/// Popped crystals not yet collected: raised by PopCrystals, lowered by OnCrystalCollected,
		/// and read by CheckCrystalsTuto, which fires only while it is above zero.
		/// </summary>
		private int _crystalsOnFloor = 0;

		public Transform _crystalsZone;
		
		public Transform _crystalToCollectPrefab;

		bool _justLaunched = true;

		public event System.EventHandler CrystalCollected;
		
		public void PopCrystals(int amount)
		{
			_crystalsOnFloor += amount;

			for(int i = 0; i < amount; i++)
			{
				Vector3 pos = new Vector3(
					            Random.Range(-hBounds, hBounds), 
								Random.Range(-vBounds, vBounds), 
								0);
				Vector3 rot = new Vector3(
								0,
								0,
								Random.Range(-rBounds, rBounds+8));
				
				// Spawned at the origin, then rotated, parented and placed; localPosition is set
				// after parenting so the random offset is relative to the crystals zone.
				Transform newCrystal = Object.Instantiate(_crystalToCollectPrefab, Vector3.zero, Quaternion.identity) as Transform;
				newCrystal.eulerAngles = rot;
				newCrystal.parent = _crystalsZone;
				newCrystal.localPosition = pos;
				
				
				GVCollectableCrystal parachuting = newCrystal.GetComponent<GVCollectableCrystal>();
				// Each crystal gets its own subscription, removed again when it reports being
				// collected.
				parachuting.Collected += OnCrystalCollected;
				Lib.GameEngine.States.GameManager.instance.RegisterBehaviour(parachuting, true, true);
				
			}
		}

		#endregion
		#region private methods

		// Action to execute on click on GPS Button //
		public void ShowConfirmGPS()
		{
			// Opens at once if the idle pose has been reached; otherwise the request is stored and
			// the navigation callback in VAwake opens it.
			if(inMainMenu)
				GVNavigationManager.OpenPopup(Popup.ConfirmGPS);
			else
				showGPSConfirm = true;
		}

		public int Promo
		{
			// Any positive promo shows the badge; zero or below hides it.
			set{_promoBadge.SetActive(value > 0);}
		}

		private void CheckCrystalsTuto()
		{
			// Plays the collect tutorial at most once: the trigger is recorded as soon as it
			// plays, and nothing happens while no crystals are waiting.
			if (!ZalriroUtils.IsTriggerRecorded("250f6d39481dbcxxaasdb56fd38602a742571d") && _crystalsOnFloor > 0)
			{
				_animator.SetTrigger("Collect tuto launched");
				ZalriroUtils.RecordTrigger("250f6d39481dbcxxaasdb56fd38602a742571d");
			}
		}

		/// <summary>
		/// Removes itself from the crystal that raised it, so each crystal lowers the count once,
		/// then notifies CrystalCollected subscribers.
		/// </summary>
		private void OnCrystalCollected(object sender, System.EventArgs e)
		{
			((GVCollectableCrystal)sender).Collected -= OnCrystalCollected;
			_crystalsOnFloor--;
			OnCollected();
		}
		
		// Events send to the controller //
		private void OnCollected()
		{
			if (this.CrystalCollected != null)
			{
				this.CrystalCollected(this, System.EventArgs.Empty);
			}
		}



		#region actions

		void ACT_Play()
		{

			GVNavigationManager.GoTo(View.LevelSelection);
		}
		
		void ACT_Inventory()
		{
			GVNavigationManager.GoTo(View.Inventory);
		}
		
		void ACT_Shop()
		{
			GVNavigationManager.GoTo(View.Shop);
		}
		
		void ACT_Connection()
		{
			_animator.SetTrigger("Connect");
			GLFacebookManager.instance.Login(false, false, false);
		}
		
		void ACT_Parameters()
		{
			// Each call flips the current bool, so two calls restore the previous state; ACT_More
			// works the same way on "More".
			_animator.SetBool("Parameters", !_animator.GetBool("Parameters"));
		}
		
		void ACT_Settings()
		{
			GVNavigationManager.OpenPopup(Popup.Settings);
		}
		
		void ACT_Languages()
		{
			GVNavigationManager.OpenPopup(Popup.Languages);
		}
		
		void ACT_More()
		{
			_animator.SetBool("More", !_animator.GetBool("More"));
		}
		
		void ACT_Info()
		{
			Application.OpenURL("http://links.studio.example/?location=antyzabout");
		}
		
		void ACT_Twitter()
		{
			Application.OpenURL("http://links.studio.example/?location=twitter");
		}
		
		void ACT_Facebook()
		{
			Application.OpenURL("http://links.studio.example/?location=facebook");
		}

		void ACT_GPSLogin()
		{
			if(_GPSAuthenticated)
			{
				// Already authenticated: the button only toggles the panel. Otherwise a login is
				// requested and _loginAction lets the GPSAuthenticated setter open the panel when
				// sign-in succeeds.
				_animator.SetBool("Google play", !_animator.GetBool("Google play"));
			}
			else
			{
				_loginAction = true;
				GPSActionEventArgs action = new GPSActionEventArgs(GPSActionEnum.Login);
				OnGPSAction(action);
			}
		}

		void ACT_GPSShowAchievements()
		{
			// Closes the panel before raising the request; ACT_GPSShowLeaderboard follows the same
			// order with its own action.
			_animator.SetBool("Google play", false);
			GPSActionEventArgs action = new GPSActionEventArgs(GPSActionEnum.ShowAchievements);
			OnGPSAction(action);
		}
		
		void ACT_GPSShowLeaderboard()
		{
			_animator.SetBool("Google play", false);
			GPSActionEventArgs action = new GPSActionEventArgs(GPSActionEnum.ShowLeaderboard);
			OnGPSAction(action);
		}
		
		#endregion
		#region partial methods
		#endregion

		//Events from Main
		private void OnGPSAction(GPSActionEventArgs args)
		{
			// Raised synchronously, so subscribers run before the calling ACT_ method returns;
			// with no subscribers nothing happens.
			if (this.GPSAction != null)
			{
				this.GPSAction(this, args);
			}
		}

		#endregion
		#endregion
	}
}

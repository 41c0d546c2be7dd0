/*
 * Gets a push token through OneSignal, passes it once to GLNetwork.instance.SendToken, and
 * reschedules two localized local reminder notifications whenever the language changes. GLPush is
 * the scene component: VAwake creates the driver and hooks the language event, VStart subscribes
 * the driver, and VUpdate polls the driver's Token every frame until it is non-null. The driver's
 * Token is filled asynchronously by the OneSignal callback, so the token is picked up by polling
 * rather than returned by Subscribe.
 */
namespace Zalriro.GameLogic
{
	using System.Collections.Generic;
	using Zalriro.GameLogic.Android;
	using Lib.Localization;
	using UnityEngine;
    using Lib.GameEngine.States;

	public class GLPush : GameBehaviour
	{

		/// <summary>
		/// Assigned in Awake, so it points to whichever GLPush woke last.
		/// </summary>
		public static GLPush instance;

		/// <summary>
		/// Stops VUpdate from sending the token more than once; VAwake resets it to false.
		/// </summary>
		private bool _sent;
		private IGLPushDriver _driver;
		private string Token { get { return _driver.Token; } }

		internal void Awake ()
		{
			instance = this;
		}

        internal override void VAwake()
        {
            base.VAwake();

            // Must be assigned before VStart and VUpdate run, since both dereference _driver
            // (Subscribe and the Token getter).
            _driver = new GLPushAndroid();
            _sent = false;

            // The language argument is ignored; ScheduleLocalNotification reads texts through
            // Localize.instance, which already reflects the new language.
            Localize.instance.OnLanguageChanged += (language) => 
            {
                _driver.ClearLocalNotifications();
                _driver.ScheduleLocalNotification();
            };
        }

        internal override void VStart()
        {
            base.VStart();

            _driver.Subscribe();
        }

		internal override void VUpdate ()
		{
			if (_sent) {
				return;
			}

			// Token stays null until OneSignal's ids callback sets it, so this runs on the first
			// frame after that callback.
			if (Token != null) {
				_sent = true;
				GLNetwork.instance.SendToken ((Token));
			}
		}

		
	}

	public class GLPushAndroid : IGLPushDriver
	{
		private const string KEY_48 = "global.notification.48";
		private const string KEY_120 = "global.notification.120";
		private const string LOCAL_NOTIFICATION_TITLE = "Zalriro";

		public string Token { get; set; }

		public void Subscribe ()
		{
           
			OneSignal.Init ("YOUR_ONESIGNAL_APP_ID", "YOUR_GOOGLE_PROJECT_NUMBER", HandleNotification);
			// The callback can fire after Subscribe returns; GLPush.VUpdate picks up the assigned
			// token on a later frame.
			OneSignal.GetIdsAvailable ((playerID, pushToken) => Token = pushToken);
		}

		public void ScheduleLocalNotification ()
		{
            const int DAYS_120_ID = 2;
            const int DAYS_48_ID = 1;
            // 86400 seconds, so the delays below are 432000 s (5 days) and 172800 s (2 days).
            int SEC_IN_DAY = (int) System.TimeSpan.FromDays (1).TotalSeconds;
            Color32 notificationColor = new Color32 (57, 187, 231, 255);
            // The two notifications use distinct ids 2 and 1 so each has its own slot.
            Android.LocalNotification.SendNotification (DAYS_120_ID, SEC_IN_DAY * 5, LOCAL_NOTIFICATION_TITLE, Localize.instance.GetString (KEY_120), notificationColor, true, true, true, string.Empty);
            Android.LocalNotification.SendNotification (DAYS_48_ID, SEC_IN_DAY * 2, LOCAL_NOTIFICATION_TITLE, Localize.instance.GetString (KEY_48), notificationColor, true, true, true, string.Empty);
		}

		public void ClearLocalNotifications ()
		{
		}

		private void HandleNotification (string message, Dictionary<string, object> additionalData, bool isActive)
		{
		}
	}

	public class GLPushiOS : IGLPushDriver
	{
		private const string KEY_48 = "global.notification.48";
		private const string KEY_120 = "global.notification.120";

		public string Token { get; set; }

		public void Subscribe ()
		{
		}

		public void ScheduleLocalNotification ()
		{
		}

		public void ClearLocalNotifications ()
		{
		}
	}

}

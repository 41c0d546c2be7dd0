// Stand-in for the Android local-notification plugin (LocalNotification.SendNotification): logs the notification it would schedule.
using UnityEngine;

namespace Zalriro.GameLogic.Android
{
	public static class LocalNotification
	{
		public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
		{
			Debug.Log(string.Format("LocalNotification #{0} in {1} s: {2} - {3}", id, delay, title, message));
		}
	}
}

// Stand-in for OneSignal (1.x Unity SDK): Init is logged; no notification ever arrives.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal {
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate = null) {
		Debug.Log("OneSignal: init (app " + appId + ", project " + googleProjectNumber + ")");
	}
}

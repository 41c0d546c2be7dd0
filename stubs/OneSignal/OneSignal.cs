// Stand-in for OneSignal (1.x Unity SDK): Init is logged; the ids come at once (a local player and push token); no notification ever arrives.
using System.Collections.Generic;
using UnityEngine;

public class OneSignal {
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
	public delegate void IdsAvailable(string playerID, string pushToken);

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate = null) {
		Debug.Log("OneSignal: init (app " + appId + ", project " + googleProjectNumber + ")");
	}

	public static void GetIdsAvailable(IdsAvailable inIdsAvailableDelegate) {
		// Calls back at once with fixed ids, while the OneSignal SDK calls back only after the
		// device registers.
		inIdsAvailableDelegate("local-player", "local-push-token");
	}
}

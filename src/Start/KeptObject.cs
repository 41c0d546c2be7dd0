using Lib.Localization;
using Lib.Utils;
using Lib.Utils.Timer;
using UnityEngine;
using Zalriro.GameData;
using Zalriro.GameLogic;
using Zalriro.GameLogic.Menu;

namespace Zalriro.Start {

	// What each scene held first: the object kept across scenes (data, store, global states, services), and the scene's own
	// localization and timers. Returns the kept object.
	internal static class KeptObject {

		internal static GameObject Create() {
			PersistentObject kept = Object.FindObjectOfType<PersistentObject>();
			GameObject go = new GameObject("PersistentObject");
			go.SetActive(false);
			go.AddComponent<PersistentObject>();
			// A duplicate destroys itself in Awake (PersistentObject); the services guard their statics against a second
			// copy, GLPush does not: the duplicate carries PersistentObject and GLStore, whose Awake drops the kept store's
			// listeners of the scene before.
			if (kept != null) go.AddComponent<GLStore>();
			else {
				go.AddComponent<GDDataManager>();
				go.AddComponent<GLGlobalStates>();
				go.AddComponent<GLStore>();
				go.AddComponent<GLAdvertisements>();
				go.AddComponent<GLNetwork>();
				go.AddComponent<GLFacebookManager>();
				go.AddComponent<GLGooglePlay>();
				go.AddComponent<GLICloud>();
				go.AddComponent<GLRetention>();
				go.AddComponent<GLPush>();
			}
			go.SetActive(true);

			// One per scene: Localize, TimerUtil and TimeUtils set their statics unguarded in Awake, GDDataManager and GLPush
			// subscribe to Localize.instance again in each scene's VAwake, and each GameManager's Start calls ChangeLanguage,
			// which refreshes the scene's labels only when the language is new to that Localize.
			GameObject scene = new GameObject("Scene services");
			scene.SetActive(false);
			scene.AddComponent<Localize>().m_fallbackLanguage = SystemLanguage.English;
			scene.AddComponent<TimerUtil>().pauseLayer = -1;
			scene.AddComponent<TimeUtils>();
			scene.SetActive(true);
			return kept == null ? go : kept.gameObject;
		}
	}
}

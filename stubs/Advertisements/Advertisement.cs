// Stand-in for UnityEngine.Advertisements (Unity Ads 2.x): an ad shows at once and is reported watched to the end.
using System;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		static Advertisement() { Host.onReset += () => isInitialized = false; }

		public static bool isInitialized { get; private set; }

		public static void Initialize(string gameId, bool testMode) {
			isInitialized = true;
			Debug.Log("Advertisement: initialized (game " + gameId + (testMode ? ", test mode)" : ")"));
		}

		/// <summary>
		/// Any placement is ready once initialized; Unity Ads answers per placement, after its ad
		/// loads.
		/// </summary>
		public static bool IsReady(string placementId) {
			return isInitialized;
		}

		public static void Show(string placementId, ShowOptions showOptions) {
			ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
			Debug.Log("Advertisement: " + placementId + (isInitialized ? " shown and watched to the end" : " not shown: not initialized"));
			showOptions?.resultCallback?.Invoke(result);
		}
	}
}

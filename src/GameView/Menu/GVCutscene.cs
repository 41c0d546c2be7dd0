/*
 * Plays a full-screen cutscene video per world, started either by a GVWorld's CutSceneLaunched
 * event or by calling PlayCutscene directly. A PlayerPrefs flag per world lets automatic requests
 * play each cutscene once, while manual requests always replay it.
 */
using UnityEngine;
using System.Collections;
using Lib.GameEngine.States;

namespace Zalriro.GameView.Menu
{
	public class GVCutscene : GameBehaviour 
	{
		bool _processing;

		internal override void VAwake()
		{
			base.VAwake();

			_processing = false;

			GVWorld[] worlds = FindObjectsOfType<GVWorld>();

			foreach(GVWorld world in worlds)
			{
				// Event launches count as manual, so they skip the played-once check.
				world.CutSceneLaunched += delegate(object sender, CutSceneLaunchedEventArgs e) {
					PlayCutscene(e.WorldNumber, true);
				};
			}

			//Avoid the auto-blackout of the mobile device during the cutscenes
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		public void PlayCutscene(int worldNumber, bool manualLaunch)
		{
			// The key is the fixed prefix plus the world number, and the default of -1 means the
			// flag was never set.
			if(manualLaunch || PlayerPrefs.GetInt(string.Format("{0}{1}", "021d9d11e4f2faf264ad86124e888951",worldNumber), -1) == -1)
			{
				// Requests made while a video is still in progress are dropped, not queued.
				if(!_processing)
				{
					_processing = true;
					// World 3 plays "cutscene-3.mp4".
					StartCoroutine(PlayStreamingVideo(string.Format("cutscene-{0}.mp4", worldNumber), delegate() {
							// The flag and the guard are updated only once the coroutine reaches
							// its callback.
							PlayerPrefs.SetInt(string.Format("{0}{1}", "021d9d11e4f2faf264ad86124e888951",worldNumber), 1);
							_processing = false;
						}));
				}
			}
		}

		IEnumerator PlayStreamingVideo (string url, System.Action Callback)
		{
			Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
			// The callback runs only after two end-of-frame waits.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
	
			/* Successfully launched video playback */
			if (Callback != null)
			{
				Callback();
			}
		}
	}
}

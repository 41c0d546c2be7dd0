/*
 * Shows a level's title, score and saved count. Launch raises LevelLaunched immediately and loads
 * the scene named by the level id after a delay.
 */
using System;
using Lib.GameEngine.States;
using UnityEngine;
using Lib.Utils.Timer;

namespace Zalriro.GameView.Menu
{
	public class GVPopupLaunchLevel: GVPopup
	{
		public tk2dTextMeshLocalized _levelTitle;
		public tk2dTextMesh _score;
		public tk2dTextMesh _saved;
		
		private string _levelId;
		
		
		public event EventHandler<EventArgs> LevelLaunched;


		public string Score
		{
			set
			{
				_score.text = value;
				_score.Commit();
			}
		}

		
		public string Saved
		{
			set
			{
				_saved.text = value;
				_saved.Commit();
			}
		}


		public string LevelId
		{
			set 
			{
				_levelId			= value;
				// For example, a level id of w1_3 gives the title key level.title.w1_3.
				_levelTitle.LocalizedKey	= string.Format("level.title.{0}", _levelId);
			}
		}
		
		
		private void ACT_Close()
		{
			GVNavigationManager.ClosePopup(Popup);
		}


		private void ACT_Launch()
		{
			OnLevelLaunched();

            // The scene name is read from _levelId when the delay ends, 0.34 s after listeners
            // ran, so LevelId must have been set first.
            TimerUtil.instance.CreateDelay(0.34f, ()=>{
				Application.LoadLevel(_levelId);
			});
		}


		private void OnLevelLaunched()
		{
			if(LevelLaunched != null)
				LevelLaunched(this, EventArgs.Empty);
		}
	}
}

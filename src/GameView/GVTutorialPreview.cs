/*
 * Launch plays the Preview animation trigger and records in PlayerPrefs that the tutorial preview
 * has been activated.
 */
using UnityEngine;

namespace Zalriro.GameView
{
	public class GVTutorialPreview : GVTutorial
	{

		public Animator _animator;

		public void Launch(){
			this._animator.SetTrigger("Preview");
			PlayerPrefs.SetString(Zalriro.GameLogic.GLConstants.TUTOPREVIEW_ACTIVATED, "activated");
		}
	
	}
}

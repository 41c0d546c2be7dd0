/*
 * Shield powerup. On play it tags itself BONUS_DIGGINGINFINITE, calls GLHero.instance.TurnOff,
 * zeroes GLTerrain's JaugeCoeff after saving the old value, and starts the halo and Animator
 * effects. While it runs, VApply speeds up a blinking halo as tx nears tt. VEnd plays the off
 * animations and restores JaugeCoeff.
 */
using UnityEngine;
using Lib.InGame.Collectables;
using System;

namespace Zalriro.GameLogic{

	public class GLShield : Powerup
	{
		private tk2dSpriteAnimator halo;
		private Animator cockle;
		
		/// <summary>
		/// Holds GLTerrain's JaugeCoeff from VPlay until VEnd puts it back.
		/// </summary>
		private float _jaugeCoeff = 0.0f;
		
		internal override void VAwake ()
		{
			halo = transform.Find( "Halo" ).GetComponent<tk2dSpriteAnimator>();
			cockle = GetComponent<Animator>();
		}
		
		public override void VPlay(float duration)
		{
			index = GLConstants.BONUS_DIGGINGINFINITE;
			GLHero.instance.TurnOff();
			_jaugeCoeff = GLTerrain.instance.JaugeCoeff;
			GLTerrain.instance.JaugeCoeff = 0;
			halo.Play("Shield Halo On");
			// Assigning the handler replaces any earlier one; once the on clip completes, the
			// cycle clip plays.
			halo.AnimationCompleted = delegate(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) {
				if(clip.name.Equals("Shield Halo On")){
					halo.Play("Shield Halo Cycle");
				}
			};
			cockle.SetTrigger("Shield On");

			base.VPlay(duration);
		}

		public override void VReset ()
		{
			// Replays the on clip and leaves JaugeCoeff untouched.
			halo.Play ("Shield Halo On");
			base.VReset ();
		}
		
		protected override void VApply ()
		{
			// With tt = 10, the blink starts at 15 fps once tx passes 7, rises to 25 past 8, and
			// reaches 60 past 9. The != checks stop a rate from being set again or lowered.
			if(tx > tt * 0.7){
				if(!halo.IsPlaying("Shield Halo Blink")){
					halo.Play("Shield Halo Blink");
					halo.ClipFps = 15;
				}
				else if(tx > tt * 0.8 && halo.ClipFps != 25 && halo.ClipFps != 60){
					halo.ClipFps = 25;
				}
				else if(tx > tt * 0.9 && halo.ClipFps != 60){
					halo.ClipFps = 60;
				}
			}
		}
		
		protected override void VEnd ()
		{
			halo.Play("Shield Halo Off");
			cockle.SetTrigger("Shield Off");
			GLTerrain.instance.JaugeCoeff = _jaugeCoeff;

			base.VEnd ();
		}
	}

}

/*
 * Turns left, right and stop actions into direction events and fades the matching arrow sprites.
 * Pressing a side raises ChangeDirectionAction with -1 or 1, and stopping raises it with 0.
 * Presses and releases also fade the arrow sprites. Show and Hide only set the Animator's
 * "Visible" flag.
 */
using UnityEngine;
using System;
using Lib.InGame.FX.Tween;
using Zalriro.GameLogic;

namespace Zalriro.GameView.HUD.Controls
{	
	public class GVPlayerControls : 
		Lib.GameEngine.States.GameBehaviour 
	{
		//left controls
		public tk2dSprite m_spriteLeft;
		//right controls
		public tk2dSprite m_spriteRight;
		Tweenable m_tweenable;
		/// <summary>
		/// Overwritten on every action, so it only ever holds the most recent event's data.
		/// </summary>
		ChangeDirectionActionEventArgs args;
		
		public event EventHandler<ChangeDirectionActionEventArgs> ChangeDirectionAction;
		
		int m_directionLeft = -1;
		int m_directionRight = 1;
		
		Animator _animator;
		
		internal override void VAwake () {
			base.VAwake ();
			_animator = gameObject.GetComponent<Animator>();
		}
		
		protected override void VGetReferences () {
			base.VGetReferences ();
			m_tweenable = gameObject.GetComponent<Tweenable> ();
		}
		
		public void Show() {
			_animator.SetBool("Visible", true);
		}
		
		public void Hide() {
			_animator.SetBool("Visible", false);
		}
		
		public void ACT_RotateLeft () {
			args = new ChangeDirectionActionEventArgs( m_directionLeft);
			SpriteTween ("left", m_spriteLeft, m_spriteLeft.color.a, 1);
			this.OnChangeDirectionAction( args);
		}
		
		public void ACT_RotateRight () {
			args = new ChangeDirectionActionEventArgs(m_directionRight );
			SpriteTween ("right", m_spriteRight, m_spriteRight.color.a, 1);
			this.OnChangeDirectionAction( args);
		}
		
		public void ACT_ReleaseLeft () {
			SpriteTween ("left", m_spriteLeft, m_spriteLeft.color.a, .5f);
		}
		
		public void ACT_ReleaseRight () {
			SpriteTween ("right", m_spriteRight, m_spriteRight.color.a, .5f);
		}

		public void ACT_StopRotate () {
			args = new ChangeDirectionActionEventArgs( 0);
			this.OnChangeDirectionAction( args);
		}

		void OnChangeDirectionAction (ChangeDirectionActionEventArgs args) {
			if (this.ChangeDirectionAction != null) {
				this.ChangeDirectionAction (this, args);
			}
		}

		void SpriteTween (string key, tk2dSprite sprite, float from, float to) {
			// Stopping the running tween under the same key means a quick press and release
			// restarts from the current alpha. The separate "left" and "right" keys keep the two
			// sides independent.
			m_tweenable.Stop (key);
			
			m_tweenable.Animate (
				key,
				(float value) => {
					// Rebuilt from white on each step, so any tint on the sprite is replaced and
					// only the alpha animates: up to 1 on press, down to 0.5 on release.
					Color col = Color.white;
					col.a = value;
					sprite.color = col;
				},
				from,
				to,
				.3f,
				Tweenable.EaseOutCubic
			);
		}
	}
}

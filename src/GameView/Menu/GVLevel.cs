/*
 * One level bubble on the selection map. VGetReferences writes the level number and finds the
 * tunnel, animator and three larva sprites. Display then reveals the tunnel path in one of two
 * ways: played as an animation and followed 0.1 s later by the "Unlock" trigger, or set straight
 * to frame 7 with "Unlocked". Both ways draw the larva score from ModelLevel, which must be set
 * first. Click raises LevelSelectedAction with the id and model, and LastLevel drives the
 * animator's "Current" highlight.
 */
using UnityEngine;
using System;
using Lib.GameEngine.States;
using Zalriro.GameData.Models;
using Zalriro.GameLogic;
using Lib.Utils.Timer;
using Lib.Utils;

namespace Zalriro.GameView.Menu
{
    public class GVLevel : GameBehaviour
    {
        private const string SPRITE_LARVA_UNLOCK = "larva-unlocked";
		private const string SPRITE_LARVA_COMPLETE = "larva-complete";
		private const string SPRITE_BUBBLE_YELLOW = "level-bubble-yellow";

		public string id;
        public int levelNumber;

		private tk2dSprite _larva1;
		private tk2dSprite _larva2;
		private tk2dSprite _larva3;
		private Level _modelLevel;
        private tk2dSpriteAnimator _tk2dSpriteAnimator;
        public Transform Tunnel { get; private set; }
        private Animator _animator;

		public delegate void OnFreshLevelAnimated ();

		public event OnFreshLevelAnimated FreshLevelAnimated;

		public event EventHandler<LevelSelectedActionEventArgs> LevelSelectedAction;

		public Level ModelLevel
		{
			get { return _modelLevel; }
			set {
				_modelLevel = value;
			}
		}

        public bool LastLevel
        {
            set
            {
                // Sets a persistent animator bool, unlike the one-shot "Return" trigger used by
                // ResetIsLastlevel.
                _animator.SetBool("Current", value);
            }
        }

		protected override void VGetReferences ()
		{
			base.VGetReferences ();

            var bubbleText = transform.Find("Level button/Button bg/Score/Level number").gameObject.GetComponent<tk2dTextMesh>();
            bubbleText.text = levelNumber.ToString();
            bubbleText.Commit();

            Tunnel = transform.Find("Path/Tunnel").GetComponent<Transform>();
            _tk2dSpriteAnimator = Tunnel.GetComponent<tk2dSpriteAnimator>();

            _animator = GetComponent<Animator>();

			_larva1 = transform.Find("Level button/Button bg/Score/Larvas/01 larva").gameObject.GetComponent<tk2dSprite>();
			_larva2 = transform.Find("Level button/Button bg/Score/Larvas/02 larva").gameObject.GetComponent<tk2dSprite>();
			_larva3 = transform.Find("Level button/Button bg/Score/Larvas/03 larva").gameObject.GetComponent<tk2dSprite>();
		}

		public void Click()
		{
            // The args carry this bubble's id and model; subscribers read LevelId and Model from
            // them.
            var newArgs = new LevelSelectedActionEventArgs(id, _modelLevel);
			OnLevelSelectedAction(newArgs);
		}

		/// <summary>
		/// isNewLevel is not used; only animate decides how the path appears.
		/// </summary>
		public void Display(bool isNewLevel, bool animate)
		{	
            DisplayPath(animate);
        }

        public void ResetIsLastlevel()
		{
            _animator.SetTrigger("Return");
		}

		public void DisplayScores (int larvasCollected, int totalLarvas)
		{
			float percentage = 0f;

			// With zero larvas the percentage stays 0 and no sprite changes.
			if (totalLarvas != 0)
			{
				percentage = (float)larvasCollected / (float)totalLarvas;
			}

			// Sprites are only upgraded, never reset. 1 of 3 lights the first larva; 2 of 3
			// (0.667, at least 0.66) also lights the second; 3 of 3 turns all three to complete.
			if (percentage > 0)
			{
				_larva1.spriteId = _larva1.GetSpriteIdByName (SPRITE_LARVA_UNLOCK);
			}

			if (percentage >= 0.66f)
			{
				_larva2.spriteId = _larva2.GetSpriteIdByName (SPRITE_LARVA_UNLOCK);
			}

			if (percentage == 1)
			{
				_larva1.spriteId = _larva1.GetSpriteIdByName (SPRITE_LARVA_COMPLETE);
				_larva2.spriteId = _larva2.GetSpriteIdByName (SPRITE_LARVA_COMPLETE);
				_larva3.spriteId = _larva3.GetSpriteIdByName (SPRITE_LARVA_COMPLETE);
			}


		}

        public void AnimationPathCompleted(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
        {
            TimerUtil.instance.CreateDelay (0.1f, delegate {
                DisplayLevel(true); 
            });
        }
		
		private void DisplayPath (bool animate)
		{
            if (animate)
            {
                _tk2dSpriteAnimator.Play();
                // The completion callback replaces any earlier one rather than adding to it.
                _tk2dSpriteAnimator.AnimationCompleted = AnimationPathCompleted;
            }
            else
            {
                _tk2dSpriteAnimator.SetFrame(7);
                DisplayLevel(false);

            }
		}

		private void FreshLevelDisplayed ()
		{			
			if (FreshLevelAnimated != null) {
				FreshLevelAnimated ();
			}
		}

        private void DisplayLevel(bool animate)
        {
			// The bubble shows the highscore larva count.
			DisplayScores (_modelLevel.highscoreLarvasCollected, _modelLevel.totalLarvas);
            if (animate) {
                _animator.SetTrigger("Unlock");
            } else {
                _animator.SetTrigger("Unlocked");
            }
        }

        
        private void OnLevelSelectedAction(LevelSelectedActionEventArgs args)
		{
			if (LevelSelectedAction != null)
				LevelSelectedAction(this, args);
		}

    }
}

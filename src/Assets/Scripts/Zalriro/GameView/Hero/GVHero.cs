/*
 * Shows the in-game hero: it listens to GLHero events and turns hero state changes into animator
 * parameters and triggers, and handles the powerup animations and item skins. A death schedules
 * three timed delays whose callbacks run later, and a level reload stops all audio sources and
 * cancels those delays through ResetState. VAwake relies on the GLHero and audio references that
 * VGetReferences sets.
 */
using Zalriro.GameLogic;
using Zalriro.GameView.States;
using Lib.GameEngine.States;
using Lib.Utils.Timer;
using System;
using UnityEngine;

namespace Zalriro.GameView.Hero
{
    public class GVHero : GameBehaviour
    {
        private const int SOUND_HIT_INDEX = 0;				// 0
        private const int SOUND_HUM_INDEX = 1;				// 1
        private const int SOUND_ANGRY_INDEX = 2; 			// 2
        private const int SOUND_HIT_HELMET_INDEX = 3; 		// 3
        private const int SOUND_DIE_INDEX = 4;				// 4
		
		public tk2dSprite _skinHead;
		public tk2dSprite _skinMesosoma;
		public tk2dSprite _skinGaster;
		public tk2dSprite _gaster;
		/// <summary>
		/// Holds the gaster's original sprite id, saved in VAwake, so EquipItem can restore it when
		/// a gaster item is removed.
		/// </summary>
		private int _gasterSpriteId;
		
        public Animator _animator;
        private AudioSource[] _audio;
        private GLHero _GLHero;
		
        /// <summary>
        /// These three delays are kept in fields so ResetState can cancel them if the level reloads
        /// before they fire.
        /// </summary>
        Delay delayExplode;
        Delay delayAngry;
        Delay delayHitHelmet;
		
		private bool m_soundsMuted;
		
		public bool SoundsMuted
		{
			get { return m_soundsMuted; }
			set { m_soundsMuted = value; }
		}

        internal override void VAwake()
        {
            base.VAwake();
			
            _GLHero.OnHit += new GLHero.OnHitHandler (PlayOutch);            
            _GLHero.OnPlayerStateChanged += new GLHero.OnPlayerStateChangedHandler (OnPlayerStateChanged);
			_GLHero.OnPowerupConsummed += new GLHero.OnPowerupConsummedHandler (OnPowerupConsummed);
			_GLHero.OnPowerupEnded += new GLHero.OnPowerupEndedHandler (OnPowerupEnded);			
			// On reload, audio is stopped and pending death delays are cancelled, so a death from
			// the previous run plays nothing into the new one.
			GVStateHandler.LevelStateChanged += delegate(LevelState state) 
			{
				if (state == LevelState.Reloaded)
				{			
					foreach(AudioSource a in _audio)
						a.Stop();
					
					ResetState();
				}
			};
			
			_gasterSpriteId = _gaster.spriteId;
			ResetState();
        }

        protected override void VGetReferences()
        {
            _GLHero = GetComponent<GLHero>();
            _audio = GetComponents<AudioSource>();
        }
		
   		/// <summary>
   		/// Any "empty" prefix becomes "empty-ig" before the category switch, so every category gets
   		/// the same blank sprite. If SetSprite returns false the sprite was not found in the
   		/// collection and a warning is logged.
   		/// </summary>
   		public void EquipItem(string spriteName, string categoryName)
		{
			bool noItem = spriteName.StartsWith("empty");
			
			if (noItem)
				spriteName = "empty-ig";
			
			switch(categoryName)
			{
				case "Head items":
					if (!_skinHead.SetSprite(spriteName))
						GameManager.instance.LogWarning("PlayerCustomItems: Custom item IG sprite not found in collection: "+spriteName+".", this);
					break;
				case "Mesosoma items":
					if (!_skinMesosoma.SetSprite(spriteName))
						GameManager.instance.LogWarning("PlayerCustomItems: Custom item IG sprite not found in collection: "+spriteName+".", this);
					break;
				case "Gaster items":
					// With an item the base gaster is blanked so only the skin shows; with no item
					// the saved original sprite id comes back.
					if (!noItem)
						_gaster.SetSprite("empty-ig");
					else
						_gaster.spriteId = _gasterSpriteId;
					
					if (!_skinGaster.SetSprite(spriteName))
						GameManager.instance.LogWarning("PlayerCustomItems: Custom item IG sprite not found in collection: "+spriteName+".", this);
					break;
			}
		}

        /// <summary>
        /// Each delay is removed only if it was ever created; before the first death all three
        /// fields are null.
        /// </summary>
        private void ResetState()
        {
            if (delayAngry != null)
                TimerUtil.instance.RemoveDelay(delayAngry, false);

            if (delayExplode != null)
                TimerUtil.instance.RemoveDelay(delayExplode, false);

            if (delayHitHelmet != null)
                TimerUtil.instance.RemoveDelay(delayHitHelmet, false);
        }

        /// <summary>
        /// Clears "Dead" so a hero revived by a state change can leave the death animation. The
        /// trigger is skipped while layer 0 already plays a digging state, so a repeated RUNNING
        /// state does not restart it; Stop and Fall use the same check.
        /// </summary>
        private void Dig()
        {	
			_animator.SetBool("Dead",false);
			
            AnimatorStateInfo currentAnim = _animator.GetCurrentAnimatorStateInfo(0);

			if (!currentAnim.IsName("Ship Digging") && !currentAnim.IsName("Ship Dig"))
            {
                _animator.SetTrigger("Dig");               
            }
        }

        private void Stop()
        {
            AnimatorStateInfo currentAnim = _animator.GetCurrentAnimatorStateInfo(0);

			if ( !currentAnim.IsName("Ship Standby") && !currentAnim.IsName("Ship Stop"))
            {
                _animator.SetTrigger("Stop");
            }
        }

        private void Fall()
        {
            AnimatorStateInfo currentAnim = _animator.GetCurrentAnimatorStateInfo(0);

			if (!currentAnim.IsName("Ship Falling"))
            {
                _animator.SetTrigger("Fall");
            }
        }

        /// <summary>
        /// The three delays run from the moment of death: the explosion callback at 4 seconds,
        /// angry at 5.89 and hit helmet at 7.6.
        /// </summary>
        private void PlayDie()
        {
            _animator.SetBool("Dead", true);

            PlaySound(SOUND_DIE_INDEX);

            // Plays the explosion sound
            delayExplode = TimerUtil.instance.CreateDelay(4f,
                                                          delegate()
            {
                PlayExplode();
            }
                                                         );

            // Plays the angry sound
            delayAngry = TimerUtil.instance.CreateDelay(5.89f,
                                                        delegate()
            {
                PlayAngry();
            }
                                                       );

            // Plays the hit helmet sound
            delayHitHelmet = TimerUtil.instance.CreateDelay(7.6f,
                                                            delegate()
            {
                PlayHitHelmet();
            }
                                                           );
        }
		
		/// <summary>
		/// Only the pheromone powerup has an animation; other indexes are ignored, as in
		/// OnPowerupEnded.
		/// </summary>
		private void OnPowerupConsummed(int powerupIndex, bool hasCooldown, bool reset)
		{
			switch(powerupIndex)
			{
				case GLConstants.BONUS_PEREMOMON:
				_animator.SetTrigger("Pheromone Start");
					break;
			}
			
		}
		
		private void OnPowerupEnded(int powerupIndex)
		{
			switch(powerupIndex)
			{
				case GLConstants.BONUS_PEREMOMON:
				_animator.SetTrigger("Pheromone Stop");
					break;
			}
		}

        private void PlayOutch()
        {
            PlaySound(SOUND_HIT_INDEX);
        }

        private void PlayExplode()
        {
            PlaySound(SOUND_HUM_INDEX);
        }

        private void PlayAngry()
        {
            PlaySound(SOUND_ANGRY_INDEX);
        }

        private void PlayHitHelmet()
        {
            PlaySound(SOUND_HIT_HELMET_INDEX);
        }

        private void OnPlayerStateChanged(HeroState state)
        {
            // The raw state value is written first, then the matching trigger; states other than
            // these four only update the integer.
            _animator.SetInteger("State", (int)state);

            switch (state)
            {
                case HeroState.RUNNING:
                    Dig();
                    break;                    
                case HeroState.STOPPED:
                    Stop();
                    break;                    
                case HeroState.FALLING:
                    Fall();
                    break;                    
                case HeroState.DEAD:
                    PlayDie();
                    break;                    
            }
        }

        private void PlaySound(int soundIndex)
        {
        }
    }
}

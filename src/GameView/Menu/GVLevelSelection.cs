/*
 * Builds the level selection map from saved game data. VGetReferences collects the GVWorld
 * children, and VStart indexes each world's GVLevel bubbles by id. It then binds models to them,
 * shows won levels and the next one to play, unlocks bonus levels and sums larvas. Finally it
 * highlights and scrolls to the last level played. Levels that are newly unlocked and next to play
 * are queued instead of shown. They are revealed with animation when navigation enters the "Play"
 * state or a bonus pack is bought. Bubble clicks open the launch popup, and bonus pack buttons
 * raise LevelBonusBuyAction.
 */
using UnityEngine;
using System;
using Zalriro.GameView.Menu;
using Zalriro.GameData;
using Zalriro.GameData.Models;
using Zalriro.GameLogic;
using Zalriro.Config;
using Lib.GameEngine.States;
using System.Collections.Generic;
using System.Linq;
using Lib.Utils.Timer;

namespace Zalriro.GameView.Menu
{
    public class GVLevelSelection : GVView
    {
		public GVLarvaCounter _larvaCounter;

        private tk2dUIScrollableArea _scrollArea;

		/// <summary>
		/// Levels waiting for their animated reveal; emptied by DisplayFreshLevels.
		/// </summary>
		private List<GVLevel> _freshlevelsList;
		/// <summary>
		/// Levels whose click handler is already attached, so PrepareLevel never hooks one twice.
		/// </summary>
		private HashSet<GVLevel> _preparedLevels;
        private GVLevel _freshLevel;
        private GVWorld[] _worlds;
        private GVLevel _nextLevelToDisplay;

        /// <summary>
        /// The highlighted bubble: the level matching the saved current level, or the last one
        /// clicked.
        /// </summary>
        private GVLevel _lastLevelPlayed;
        
        protected override void VGetReferences()
        {
            base.VGetReferences();

            _worlds = transform.GetComponentsInChildren<GVWorld>();

            _scrollArea = transform.Find("Scroll").GetComponent<tk2dUIScrollableArea>();

        }

        internal override void VAwake()
        {
            base.VAwake();

            _freshlevelsList = new List<GVLevel>();
            _preparedLevels = new HashSet<GVLevel>();

			GVNavigationManager.Instance.ViewNodeEntered += delegate(object sender, StateChangedEventArgs e) {
				int playHash = Animator.StringToHash("Play");

				// When returning from a level, the reveal waits 0.6 s; otherwise fresh levels
				// appear as soon as the "Play" state is entered.
				if (e.StateInfo.shortNameHash == playHash)
                {
					if (GLGlobalStates.instance.BackFromLevel) {
						TimerUtil.instance.CreateDelay(0.6f, delegate{
                        	DisplayFreshLevels();
						});
					} else {
						DisplayFreshLevels();
					}
                }
                   
            };

        }

		internal override void VStart()
		{
			base.VStart ();

            // Order matters: the models are matched against the Levels dictionaries that this call
            // builds.
            GetWorldsAndLevels();
			SetWorldsAndLevelsModels ();

            if(_lastLevelPlayed != null) {
                _lastLevelPlayed.LastLevel = true;
                ScrollTo(_lastLevelPlayed);
            }
		}

        private void GetWorldsAndLevels()
        {
            for (int i = 0; i < _worlds.Length; i++)
            {
                GVLevel[] vlevels = _worlds[i].GetComponentsInChildren<GVLevel>();

                _worlds[i].Levels = new Dictionary<string, GVLevel>();

                for (int j = 0; j < vlevels.Length; j++)
                {

                    // Ids containing "X" are left out, matching the filter on the model side so
                    // both use the same keys; a repeated id makes Add throw.
                    if (vlevels[j].id.IndexOf("X") == -1)
                        _worlds[i].Levels.Add(vlevels[j].id, vlevels[j]);

                }
            }
        }

		private void SetWorldsAndLevelsModels()
        {

			int totalLarvaCollected = 0;
			int totalLarvaPossibleToCollect = 0;

			// Defaults to level "101" of the first world, so the first level is offered when
			// nothing has been won.
			GVLevel nextLevelToPlay = _worlds [0].Levels ["101"];

			var modelWorlds = GDDataManager.ModelGame.worlds.ToList ();

			for (int i = 0; i < modelWorlds.Count; i++) {

				World mWorld = modelWorlds[i];

				Level[] mLevels = mWorld.levels;

				Level[] formatedMLevels = mLevels.Where (q => q.levelId.IndexOf("X") == -1).ToArray ();

				// Ids sort as strings: equal-length ids from "101" to "109" keep numeric order,
				// but "1010" would come before "102".
				formatedMLevels = formatedMLevels.OrderBy (q => q.levelId).ToArray ();

				// SingleOrDefault throws if two scene worlds share a number; a missing world is
				// logged and its levels skipped.
				GVWorld vWorld = _worlds.SingleOrDefault (w => w._worldNumber == mWorld.number);

				if (vWorld == null) {
					Debug.LogWarning("World " + mWorld.number + " not present on the scene");
					continue;
				}

				// The totals run over all levels, including the "X" ones left out of the bubbles.
				foreach (Level mLevel in mLevels) {
					vWorld.TotalLarvas += mLevel.totalLarvas;
					vWorld.CollectedLarvas += mLevel.larvasCollected;

					totalLarvaCollected += mLevel.larvasCollected;
					totalLarvaPossibleToCollect += mLevel.totalLarvas;
				}

				for (int j = 0; j < formatedMLevels.Length; j++) {
					Level mLevel = formatedMLevels [j];
			
					GVLevel vLevel = vWorld.Levels [mLevel.levelId];

					vLevel.ModelLevel = mLevel;

					//Niveau réussi
					if (mLevel.succeed) {
						PrepareLevel (vLevel, false);
						// Levels are walked in order, so after the loops this holds the successor
						// of the last won level across all worlds.
						nextLevelToPlay = GetNextLevelToPlay (formatedMLevels, mLevel, mWorld);
					}

					CheckBonus (mLevel, vWorld);

				}
			}

			_larvaCounter.Collected = totalLarvaCollected;
			_larvaCounter.Total = totalLarvaPossibleToCollect;
			// A null here, after the last level of the last world is won, is ignored by
			// PrepareLevel.
			PrepareLevel (nextLevelToPlay, true);
		}

        private GVLevel GetNextLevelToPlay(Level[] mLevels, Level currentLevel, World currentWorld)
        {
            GVLevel nextLevelToPlay = null;

            // Relies on _worlds being in the same order as the model's worlds, since one index
            // serves both.
            int indexMLevel = Array.IndexOf(mLevels, currentLevel);
            int indexWorld = Array.IndexOf(GDDataManager.ModelGame.worlds, currentWorld);
          
            //Cas où il reste des niveaux dans le monde
            if ( indexMLevel < mLevels.Length - 1)
            {
				nextLevelToPlay = _worlds[indexWorld].Levels[mLevels[indexMLevel + 1].levelId];
            }
            //Si le monde est fini on passe au monde suivant
            else if (indexMLevel == mLevels.Length - 1 && indexWorld < GDDataManager.ModelGame.worlds.Length - 1)
            {
                // The next world opens at its number plus "01", e.g. world 2 gives "201"; past the
                // last world, null is returned.
                nextLevelToPlay = _worlds[indexWorld + 1].Levels[_worlds[indexWorld + 1]._worldNumber + "01"];
            }

			return nextLevelToPlay;
        }

        private void CheckBonus(Level level, GVWorld vWorld)
        {
            if (level.succeed 
                && level.bonusTrigger != BonusTrigger.None)
            {
                bool open = ZalriroUtils.BonusTriggered (level.bonusTrigger);

				// The key is the trigger's name followed by a fixed suffix; it gets a fixed value,
				// rewritten on every call.
				string bonusKey = string.Format("{0}{1}", level.bonusTrigger, "b372a35e7959c6cfb54bb87a5b9c50c6");

				string bonusValue = "65e6609a73e41f92ebea7dac6c3f5d6c";
				
				PlayerPrefs.SetString(bonusKey, bonusValue);
				
                List<GVLevel> unlockedBonusVLevels = vWorld.UnlockBonus(level.levelId, level.bonusTrigger, open);

                for (int k = 0; k < unlockedBonusVLevels.Count; k++)
                {
                    // Only the last unlocked level can be next to play, and only while it is not
                    // yet won. The others, e.g. entries 0 and 1 of three, are displayed at once
                    // without animation.
                    bool isNextLevelToPlay = k == unlockedBonusVLevels.Count - 1 && !unlockedBonusVLevels[k].ModelLevel.succeed ? true : false;

                    if (unlockedBonusVLevels[k] != null)
					{
                        PrepareLevel(unlockedBonusVLevels[k], isNextLevelToPlay);
					}
                }
            }
        }

        private void PrepareLevel(GVLevel vLevel, bool isNextLevelToPlay)
        {
            if (vLevel != null)
            {
				// Once a level: a bought bonus pack prepares its levels again.
				if (_preparedLevels.Add(vLevel)) vLevel.LevelSelectedAction += delegate(object s, LevelSelectedActionEventArgs e) {

					// A click sets the "level" text variable and opens the launch popup with the
					// id, the larvas as "collected/total" (e.g. "2/3") and the score. It then
					// moves the highlight from the previous bubble to this one.
					Lib.Localization.Localize.instance.SetVariable("level", vLevel.levelNumber.ToString());

					GVPopupLaunchLevel popupLaunchLevel = GVNavigationManager.OpenPopup(Popup.LaunchLevel) as GVPopupLaunchLevel;
                   
                    popupLaunchLevel.LevelId = e.LevelId;
					popupLaunchLevel.Saved = string.Format("{0}/{1}", e.Model.larvasCollected, e.Model.totalLarvas);
					popupLaunchLevel.Score = e.Model.score.ToString();

					if (_lastLevelPlayed != null) {
						_lastLevelPlayed.LastLevel = false;
					}

				    _lastLevelPlayed = vLevel;
                    vLevel.LastLevel = true;
				};

                // The saved current level becomes the highlighted one, which VStart then applies.
                if(GDDataManager.ModelGame.currentLevelData.levelId == vLevel.ModelLevel.levelId ) {
                    _lastLevelPlayed = vLevel;
                }

                // Fresh levels that are next to play wait for the animated reveal; every other
                // level loses its fresh flag and is drawn statically now.
                if (vLevel.ModelLevel.freshUnlocked && isNextLevelToPlay)
                {
                    _freshlevelsList.Add(vLevel);
				}
                else
				{
                    vLevel.ModelLevel.freshUnlocked = false;
                    vLevel.Display(isNextLevelToPlay, false);
				}

            }
        }

        public void DisplayFreshLevels()
        {
            if (_freshlevelsList.Count > 0)
            {
				// Sorted by id so the reveals go in level order.
				_freshlevelsList = _freshlevelsList.OrderBy(q => q.id).ToList();

                int max = _freshlevelsList.Count;

                for (int i = 0; i < max; i++)
                {

                    _freshlevelsList[i].Display(true, true);
                    _freshlevelsList[i].ModelLevel.freshUnlocked = false;

                }


                _freshlevelsList.Clear();

                // Saving stores the cleared fresh flags, and happens only if anything was
                // revealed.
                GDDataManager.SaveGameData();
            }
        }

        private void ScrollTo(GVLevel vLevel)
        {
			if (vLevel != null) {
                var buttonLevel = vLevel.transform.FindChild("Level button").gameObject;

	           	// Example: with the area at y 0 and the button at y -5, the projection is -5. With
	           	// level "101" at local y 2, the top is 1 and the target 6, so a content length of
	           	// 20 gives a value of 0.3, clamped to the range 0 to 1.
	           	float posAreaInGoing = _scrollArea.gameObject.transform.position.y; // from top to down
	            float posLevelInGoing = buttonLevel.gameObject.transform.position.y; // from top to down
	            float projection = posLevelInGoing - posAreaInGoing; // from top to down

	            float posTopNormal = (_worlds[0].Levels["101"]).transform.localPosition.y - 1.0f;//-1.0f becaus button position is not correct
	            float posTopGoing = posTopNormal - projection;
	            float posInScroll = Mathf.Clamp(posTopGoing / _scrollArea.ContentLength, 0f, 1f);

	            _scrollArea.Value = posInScroll;
			}
        }

        public void LevelBonusPackBought(int worldNumber){
            // Re-runs the bonus check for every level of the bought world, then reveals whatever
            // became fresh.
            World mWorld = GDDataManager.ModelGame.worlds.LastOrDefault(q => q.number == worldNumber);

            Level[] mLevels = mWorld.levels;
            Level[] formatedMLevels = mLevels.Where (q => q.levelId.IndexOf("X") == -1).ToArray ();

            formatedMLevels = formatedMLevels.OrderBy (q => q.levelId).ToArray ();

            for (int i = 0; i < formatedMLevels.Length; i++) {

                Level mLevel = formatedMLevels [i];

                GVWorld vWorld = _worlds.SingleOrDefault (w => w._worldNumber == mWorld.number);

                CheckBonus (mLevel, vWorld);
            }
            DisplayFreshLevels();
        }



        /**********
		 * ACTION *
		 **********/

        private void ACT_Message()
        {
            GVNavigationManager.OpenPopup(Popup.Message);
        }

        private void ACT_Back()
        {
            GVNavigationManager.GoTo(View.Main);
        }

        private void ACT_UnlockAll()
        {
            GDDataManager.instance.UnlockAllLevels();
		}

		private void ACT_LockAll()
        {
            GDDataManager.instance.LockAllLevels();
		}

        private void ACT_BuyLevelBonusW1Pack1()
		{
			// Each pack button raises LevelBonusBuyAction with its own product id.
			LevelBonusBuyActionEventArgs newArgs = new LevelBonusBuyActionEventArgs ("levelbonus.w1.pack1");
			OnLevelBonusBuyAction(newArgs);
		}

        private void ACT_BuyLevelBonusW1Pack2()
        {
			LevelBonusBuyActionEventArgs newArgs = new LevelBonusBuyActionEventArgs ("levelbonus.w1.pack2");
			OnLevelBonusBuyAction(newArgs);
		}

        private void ACT_BuyLevelBonusW1Pack3()
        {
			LevelBonusBuyActionEventArgs newArgs = new LevelBonusBuyActionEventArgs ("levelbonus.w1.pack3");
			OnLevelBonusBuyAction(newArgs);
		}

		public event EventHandler<LevelBonusBuyActionEventArgs> LevelBonusBuyAction;

		private void OnLevelBonusBuyAction(LevelBonusBuyActionEventArgs args)
		{
			if (LevelBonusBuyAction != null)
				LevelBonusBuyAction(this, args);
		}
	}
}

/*
 * Drives the end-of-level win panel: it shows the score, time, larva and crystal counters, dresses
 * the menu ant in the equipped items and shows a Facebook ranking strip. Show zeroes the counters,
 * sets the Facebook animator state, then starts the count-up tweens and the ant dance after a
 * delay. The panel's own animator is driven through the "State" integer (from the State enum),
 * "Larvas", "Me" and several triggers. Ranking data arrives later through FBLoad, SetFBRanks or
 * SetFBError, which move that same "State" parameter. Button actions raise the public events
 * declared at the end of the class.
 */
using Zalriro.GameData.Models;
using Zalriro.GameLogic;
using Zalriro.GameView.HUD.Misc;
using Zalriro.GameView.Menu;
using Zalriro.GameView.States;
using Facebook;
using Lib.InGame.FX.Tween;
using Lib.Utils;
using Lib.Utils.Timer;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zalriro.GameView.HUD
{	
	public class GVPanelWin : GVPanel
	{			
		private const string SPRITE_ME_RANK_BUTTON			= "button-top-selected";
		private const string SPRITE_TOP_RANK_BUTTON			= "button-top";
		
		public tk2dSprite _neck;
		public tk2dSprite _chest;
		public tk2dSprite _chestItem;
		public tk2dSprite _neckItem;
		public tk2dSprite _mesosomaUL;
		
		private tk2dSprite m_itemHead;
		private tk2dSprite m_itemGaster;
		
		public tk2dSprite _gaster;
		public GameObject _premiumStar;
		
		private Animator m_antAnimator;
		private tk2dTextMeshLocalized m_title;
		private Tweenable m_tweenable;
		private tk2dTextMesh m_score;
		private tk2dTextMesh m_totalLavas;
		private tk2dTextMesh m_collectedLarvas;
		private tk2dTextMesh m_timeM;
		private tk2dTextMesh m_timeS;
		private tk2dTextMesh m_crystals;
		private GameObject m_reward;
		private tk2dTextMesh m_rewardAmount;
		
		private List<GVFBScoreThumbnails> m_thumbnails;
		private GameObject m_thumbnailsPanel;
		private GameObject m_buttonTop;
		private GameObject m_buttonMe;
		private tk2dSprite m_spriteTop;
		private tk2dSprite m_spriteMe;
		
		/// <summary>
		/// Values are cast to int and written to the animator's "State" parameter, so member order
		/// sets the numbers 0 to 3 the animator sees; reordering changes which animator state each
		/// one selects.
		/// </summary>
		private enum State
		{			
			Loading,
			Connected,
			Disconnected,
			Failed
		}
			
		public string LevelKey
		{
			get { return m_title.LocalizedKey; }
			set { m_title.LocalizedKey = value; }
		}
		
		/// <summary>
		/// The getter parses the displayed text back to an int, so it only returns a number while
		/// the text mesh holds digits.
		/// </summary>
		public int TotalLarvas
		{
			get { return int.Parse(m_totalLavas.text); }
			set { m_totalLavas.text = value.ToString(); }
		}

		public bool HasPremium
		{
			set 
			{ 
				_premiumStar.SetActive(value);
			}
		}
		
#region MONO
		/// <summary>
		/// Every reference is found by a fixed child path under this panel; renaming or moving one
		/// of those objects in the hierarchy makes Find return null and the lookup fails.
		/// </summary>
		protected override void VGetReferences ()
		{	
			base.VGetReferences ();
			
			m_itemHead = GameObjectUtils.GetComponent<tk2dSprite>(transform.Find("Ant/Ant/Chest/Neck/Head/_Head item").gameObject);
			m_itemGaster = GameObjectUtils.GetComponent<tk2dSprite>(transform.Find("Ant/Ant/Chest/Ass/_Gaster item").gameObject);
			
			m_antAnimator = GameObjectUtils.GetComponent<Animator>(transform.Find("Ant/Ant").gameObject);
			m_tweenable = GameObjectUtils.GetComponent<Tweenable>(gameObject);			
			m_title = GameObjectUtils.GetComponent<tk2dTextMeshLocalized>(transform.Find("Level Title Countainer/Level Title/Title").gameObject);
			m_score = GameObjectUtils.GetComponent<tk2dTextMesh>(transform.Find("Scores/Main Score/Score").gameObject);
			m_totalLavas = GameObjectUtils.GetComponent<tk2dTextMesh>(transform.Find("Scores/Larva Score/Larvas Total").gameObject);
			m_collectedLarvas = GameObjectUtils.GetComponent<tk2dTextMesh>(transform.Find("Scores/Larva Score/Larvas Collected").gameObject);
			m_timeM = GameObjectUtils.GetComponent<tk2dTextMesh>(transform.Find("Scores/Time Score/Minutes").gameObject);
			m_timeS = GameObjectUtils.GetComponent<tk2dTextMesh>(transform.Find("Scores/Time Score/Seconds").gameObject);
			m_crystals = GameObjectUtils.GetComponent<tk2dTextMesh>(transform.Find("Scores/Crystals Counter/Counter/Crystal Total").gameObject);
			m_reward = transform.Find("Scores/Crystals Counter/Reward").gameObject;
			m_rewardAmount = GameObjectUtils.GetComponent<tk2dTextMesh>(m_reward.transform.Find("TextMesh").gameObject);
			
			// Runs last so the ranking thumbnails and toggle buttons are collected and hidden
			// together with the other references.
			InitSocial();
		}
		
		override internal void VStart ()
		{	
			// The reward badge starts hidden; ChangeCrystalsBalance turns it on only when crystals
			// are added.
			m_reward.SetActive(false);
			base.VStart ();
		}		
		
		public override void Show ()
		{		
			base.Show();
			// Counters go back to zero before the delayed tweens start, so the panel never shows
			// the previous level's values during the 1.25 second wait.
			ResetValues();
			
			FBAnimInitState();
			
			TimeUtils.instance.Delay(1.25f, 
				delegate
				{
					AnimateScore();
					AnimateTime();
					AnimateCollectedLarvas();
					AnimateLarvaProps();
					m_antAnimator.SetTrigger("Start dance");
				}
			);
		}
		
		/// <summary>
		/// On a reload only the Facebook animator state is reset; the counters are reset on the
		/// next Show.
		/// </summary>
		public void LevelReloaded ()
		{
			FBAnimInitState();
		}

		private void FBAnimInitState()
		{
			// A logged-in player waits in Loading until SetFBRanks or SetFBError moves the state
			// on; otherwise the panel shows the disconnected view.
			if (FB.IsLoggedIn)
				_animator.SetInteger("State", (int)State.Loading);
			else
				_animator.SetInteger("State", (int)State.Disconnected);
		}
#endregion
		
#region PUBLIC METHODS
		public override void Hide ()
		{
			base.Hide ();
			m_antAnimator.SetTrigger("Stop dance");
		}
		
		/// <summary>
		/// Only the "Head items" category swaps back to "empty-m" for an "empty" prefix; for
		/// mesosoma and gaster items an "empty" prefix leaves the current sprites as they are.
		/// Equipping hides the base chest, neck or gaster by zero scale and puts the item sprites
		/// in their place.
		/// </summary>
		public void EquipItem(string spriteName, string categoryName)
		{
			switch(categoryName)
			{
				case "Head items":
					if (spriteName.StartsWith("empty"))
						m_itemHead.SetSprite("empty-m");
					else
						m_itemHead.SetSprite(spriteName);
					break;
				case "Mesosoma items":
					if (!spriteName.StartsWith("empty"))
					{
						_chest.scale = Vector3.zero;
						_neck.scale = Vector3.zero;

						// Mesosoma items use three sprites built from the shared GVAnt suffixes,
						// e.g. "x" gives "x-chest", "x-neck" and "x-ul".
						_chestItem.SetSprite(spriteName + GVAnt.chestSuffix);
						_neckItem.SetSprite(spriteName + GVAnt.neckSuffix);
						_mesosomaUL.SetSprite(spriteName + GVAnt.underlaySuffix);
					}
					break;
				case "Gaster items":
					if (!spriteName.StartsWith("empty"))
					{
						_gaster.scale = Vector3.zero;
						m_itemGaster.SetSprite(spriteName);
					}
					break;
			}
		}
		
		/// <summary>
		/// With a positive amount, the "+amount" badge shows and the balance is written only after
		/// 3.55 seconds, in time with the "Add cristal" animation; e.g. balance 120 and amount 20
		/// show "+20" and then "120". Zero or negative amounts update the balance at once.
		/// </summary>
		public void ChangeCrystalsBalance(int balance, int amountAdded)
		{
			if (amountAdded > 0)
			{
				m_reward.SetActive(true);
				m_rewardAmount.text = "+"+amountAdded.ToString();
				m_rewardAmount.Commit();
				
				_animator.SetTrigger("Add cristal");
				TimeUtils.instance.Delay(3.55f, 
					delegate
					{
						m_crystals.text = balance.ToString();
						m_crystals.Commit();
						m_reward.SetActive(false);
					}
				);
			}
			else 
			{
				m_crystals.text = balance.ToString();
				m_crystals.Commit();
			}
		}
		
		public void FBLoad()
		{
			_animator.SetInteger("State", (int)State.Loading);
		}
		
		/// <summary>
		/// Fills one thumbnail per ranking entry in order: the first three are the "Top" profiles
		/// and the next three the "Me" profiles from InitSocial. With more than three entries both
		/// toggle buttons show and the strip sits at x 0; with three or fewer the buttons hide and
		/// the strip moves to x 0.5.
		/// </summary>
		public void SetFBRanks(List<GLFacebookProfile> serverRanking, GLFacebookProfile myProfile, Dictionary<long, GLFacebookProfile> friendsPlaying)
		{	
			if (serverRanking.Count > 3)
			{
				m_buttonMe.SetActive(true);
				m_buttonTop.SetActive(true);
				m_thumbnailsPanel.transform.localPosition = new Vector2(0, m_thumbnailsPanel.transform.localPosition.y);
			}
			else
			{
				m_buttonMe.SetActive(false);
				m_buttonTop.SetActive(false);
				m_thumbnailsPanel.transform.localPosition = new Vector2(0.5f, m_thumbnailsPanel.transform.localPosition.y);
			}
			
			for(int i = 0; i < serverRanking.Count; i++)
			{	
				GVFBScoreThumbnails thumb = m_thumbnails[i];
				thumb.gameObject.SetActive(true);

                // The picture arrives through the callback, so it can land after the rest of the
                // thumbnail is filled.
                GLFacebookUtils.RequestProfilePicture(serverRanking[i].id.ToString(), thumb.SetProfilePicture);
				
				thumb.SetRank(serverRanking[i].rank);
				thumb.SetScore(serverRanking[i].score);

				// The player's own entry takes its name from myProfile and gets the highlighted
				// background.
				if (serverRanking[i].id == myProfile.id)
				{
					thumb.SetName(myProfile.firstName);
					thumb.EnableBackground(true);
				}
				else
				{
					try
					{
						// The background is cleared before the name lookup, so it stays off even
						// if the lookup throws.
						thumb.EnableBackground(false);
						thumb.SetName(friendsPlaying[serverRanking[i].id].firstName);
					}
					catch (Exception)
					{
						thumb.SetName("Zalriro");
						Debug.LogWarning(serverRanking[i].id+" does not exist anymore.");
					}	
				}
			}
			// Thumbnails past the ranking count are hidden so a shorter list does not leave
			// entries from an earlier call on screen.
			for(int i = serverRanking.Count; i < m_thumbnails.Count; i++)
				m_thumbnails[i].gameObject.SetActive(false);
			
			_animator.SetInteger("State", (int)State.Connected);
		}
		
		public void SetFBError(int errorType, string message)
		{
			// Only error types 0 and 1 switch to the Failed view; any other type leaves the
			// current state unchanged.
			if (errorType == 0 || errorType == 1)
			{
				_animator.SetInteger("State", (int)State.Failed);
			}
		}
#endregion
		
#region PRIVATE METHODS
		private void ResetValues()
		{
			m_collectedLarvas.text = "0";
			m_collectedLarvas.Commit();
			m_timeS.text = "0";
			m_timeS.Commit();
			m_timeM.text = "0";
			m_timeM.Commit();
			m_score.text = "0";
			m_score.Commit();
		}
		
		/// <summary>
		/// Counts from 0 up to the level score in 1.5 seconds; the cast to int truncates each eased
		/// value.
		/// </summary>
		private void AnimateScore()
		{			
			int startScore = GLScores.instance.score;
			
			m_tweenable.Animate(
				"countScore",
				delegate(float value)
				{
					m_score.text = ((int)value).ToString();
					m_score.Commit();
				},
				0, startScore, 1.5f, Tweenable.EaseOutCubic
			);
			
			if (GLScores.instance.isHighScore)
				_animator.SetTrigger("Best score");
		}
		
		/// <summary>
		/// Minutes are set at once and only the seconds count up; the "00" format pads to two
		/// digits, e.g. 7 shows as "07".
		/// </summary>
		private void AnimateTime()
		{
			int minutes = GLScores.instance.minutes;
			int seconds = GLScores.instance.seconds;
			
			m_timeM.text = minutes.ToString();
			m_timeM.Commit();
			
			m_tweenable.Animate(
				"countSeconds",
				delegate(float value)
				{	
					m_timeS.text = ((int)value).ToString("00");
					m_timeS.Commit();
				},
				0, seconds, 1.5f, Tweenable.EaseOutCubic
			);	
		}
		
		private void AnimateCollectedLarvas()
		{
			int larvas = GLScores.instance.collectedLarvas;
			
			m_tweenable.Animate(
				"countLarvas",
				delegate(float value)
				{
					m_collectedLarvas.text = ((int)value).ToString();
					m_collectedLarvas.Commit();
				},
				0, larvas, 1f, Tweenable.EaseOutCubic
			);		
		}
		
		/// <summary>
		/// Maps the collected fraction to four animator levels: 0 of 10 gives 0, 3 of 10 (0.3)
		/// gives 1, 5 of 10 (0.5) gives 2, 10 of 10 gives 3. The later checks overwrite the earlier
		/// ones, so the highest matching level wins. With a total of zero, 0 divided by 0 is NaN in
		/// float math, every comparison fails and the level stays 0.
		/// </summary>
		private void AnimateLarvaProps()
		{
			int anim_state = 0;
			float normLarvas = 0;
			
			normLarvas = (float)GLScores.instance.collectedLarvas / (float)GLScores.instance.totalLarvas;
			
			if (normLarvas > 0) anim_state = 1;
			if (normLarvas >= 0.5f) anim_state = 2;
			if (normLarvas == 1) anim_state = 3;
			
			_animator.SetInteger("Larvas", anim_state);			
		}

		/// <summary>
		/// The list order here is the order SetFBRanks fills: index 0 to 2 are the "Top" profiles
		/// and 3 to 5 the "Me" profiles. All six start hidden until ranking data arrives.
		/// </summary>
		private void InitSocial()
		{
			m_thumbnails = new List<GVFBScoreThumbnails>();

			m_thumbnailsPanel = transform.Find("Facebook Panel/Connected/Thumbnails").gameObject;
			
			GVFBScoreThumbnails thumb;
			
			// TOP
			thumb = m_thumbnailsPanel.transform.Find("Top/Profile #1").GetComponent<GVFBScoreThumbnails>();
			thumb.gameObject.SetActive(false);
			m_thumbnails.Add(thumb);
			thumb = m_thumbnailsPanel.transform.Find("Top/Profile #2").GetComponent<GVFBScoreThumbnails>();
			thumb.gameObject.SetActive(false);
			m_thumbnails.Add(thumb);
			thumb = m_thumbnailsPanel.transform.Find("Top/Profile #3").GetComponent<GVFBScoreThumbnails>();
			thumb.gameObject.SetActive(false);
			m_thumbnails.Add(thumb);
			
			// RANK
			thumb = m_thumbnailsPanel.transform.Find("Me/Profile #4").GetComponent<GVFBScoreThumbnails>();
			thumb.gameObject.SetActive(false);
			m_thumbnails.Add(thumb);
			thumb = m_thumbnailsPanel.transform.Find("Me/Profile #5").GetComponent<GVFBScoreThumbnails>();
			thumb.gameObject.SetActive(false);
			m_thumbnails.Add(thumb);
			thumb = m_thumbnailsPanel.transform.Find("Me/Profile #6").GetComponent<GVFBScoreThumbnails>();
			thumb.gameObject.SetActive(false);
			m_thumbnails.Add(thumb);

			m_buttonTop = transform.Find("Facebook Panel/Connected/Controls/Me Ranking Control").gameObject;
			m_spriteTop = GameObjectUtils.GetComponent<tk2dSprite>(m_buttonTop);
			m_buttonMe = transform.Find("Facebook Panel/Connected/Controls/Top Ranking Control").gameObject;
			m_spriteMe = GameObjectUtils.GetComponent<tk2dSprite>(m_buttonMe);
		}

		/// <summary>
		/// The ACT_ methods only forward to the matching event and do nothing when no handler is
		/// subscribed.
		/// </summary>
		private void ACT_Reload()
		{
			if (OnReloadAction != null)
				OnReloadAction();
		}
		
		private void ACT_Quit()
		{
			if (OnQuitAction != null)
				OnQuitAction();
		}
		
		private void ACT_Next()
		{
			if (OnNextAction != null)
				OnNextAction();
		}
		
		public void ACT_Share()
		{
			if (OnFBShareAction != null)
				OnFBShareAction();
		}
		
		public void ACT_Connect()
		{
			if (OnFBConnectAction != null)
				OnFBConnectAction();
		}
		
		/// <summary>
		/// ACT_ShowTop3 and ACT_ShowMyRank mirror each other: each swaps the two button sprites and
		/// sets the animator's "Me" flag, false here and true in ACT_ShowMyRank.
		/// </summary>
		private void ACT_ShowTop3()
		{	
			m_spriteTop.SetSprite(SPRITE_TOP_RANK_BUTTON);
			m_spriteMe.SetSprite(SPRITE_ME_RANK_BUTTON);
			
			_animator.SetBool("Me", false);
		}
		
		private void ACT_ShowMyRank()
		{	
			m_spriteTop.SetSprite(SPRITE_ME_RANK_BUTTON);
			m_spriteMe.SetSprite(SPRITE_TOP_RANK_BUTTON);
			
			_animator.SetBool("Me", true);
		}
#endregion

#region DELEGATES
		public delegate void OnActionHandler();
		public event OnActionHandler OnReloadAction;
		public event OnActionHandler OnQuitAction;
		public event OnActionHandler OnNextAction;
		public event OnActionHandler OnFBConnectAction;
		public event OnActionHandler OnFBShareAction;
#endregion
	}
}

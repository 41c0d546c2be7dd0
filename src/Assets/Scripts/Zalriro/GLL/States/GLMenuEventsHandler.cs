/*
 * Connects main-menu services (Google Play, retention crystals, iCloud, rewarded video ads,
 * network config) to one object the menu talks to. Command methods call those services, and the
 * services' events are caught in VSubscribeToInternal and raised again with this handler as
 * sender. Named handlers are removed in OnDestroy; the crystals relay is an anonymous delegate.
 * Free store packs are granted through GLStore.MenuInstance, after a short delay for link-based
 * packs or after a Facebook request with at least two recipients.
 */
using Zalriro.GameLogic.Interfaces;
using Zalriro.GameLogic.Menu;
using Lib.GameEngine.States;
using Lib.Utils.Timer;
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Facebook;

namespace Zalriro.GameLogic.States
{
	/// <summary>
	/// Serves as both the menu's command interface and its event interface.
	/// </summary>
	public class GLMenuEventsHandler : EventsHandler, IGLMenuCommands, IGLMenuEvents
	{
		#region Fields
		//<-----------Managers----------->
		GLRetention _retention;
		#endregion
		
		#region Events
		//<-----------Public----------->
		public event EventHandler<GPSStateChangedEventArgs> GPSStateChanged;
		public event EventHandler FirstTimeLaunched;
		public event EventHandler ICloudInitialized;
		public event EventHandler ICloudErrorHappened;
		public event EventHandler<CrystalsPoppedEventArgs> CrystalsPopped;
		public event EventHandler<ConfigReceivedEventArgs> ConfigReceived;
        public event EventHandler<RewardedVideoStateChangedEventArgs> RewardedVideoStateChanged;
		#endregion

		#region IGLStoreEvents
		/// <summary>
		/// Each call grants 2 crystals and tells the retention service; _retention is found in
		/// VAwake and is null if no GLRetention exists.
		/// </summary>
		public void CollectCrystal()
		{
			// Fixed reward of 2 crystals per collect.
			GLStore.MenuInstance.GiveCrystals(2);
			_retention.CollectACrystal();
		}
		
		/// <summary>
		/// Only Logout raises a state change here; the LoggedIn state arrives later through the
		/// Authenticated subscription.
		/// </summary>
		public void GPSAction(GPSActionEnum action)
		{
			switch(action)
			{
				case GPSActionEnum.Login:
					// No callback is passed; success is reported by the Authenticated event,
					// handled by OnGooglePlayAuthenticated.
					GLGooglePlay.instance.Authenticate(null);
					break;
				case GPSActionEnum.ShowAchievements:
					GLGooglePlay.instance.ShowAchievementsWindow();
					break;
				case GPSActionEnum.ShowLeaderboard:
					GLGooglePlay.instance.ShowLeaderboardWindow();
					break;
				// LoggedOut is raised right after signing out, without waiting for any
				// confirmation.
				case GPSActionEnum.Logout:
					GLGooglePlay.instance.SignOut();
					OnGPSStateChanged(new GPSStateChangedEventArgs(GPSState.LoggedOut));
					break;
				default:
					break;
			}
		}
		
		public void ShowGPSAchievements()
		{
			GLGooglePlay.instance.ShowAchievementsWindow();
		}
		
		public void ShowRewardedVideo()
		{
			GLAdvertisements.instance.ShowRewardedVideo(null);
		}
		
		/// <summary>
		/// Unknown store ids do nothing. Each link-based pack opens its page and grants its reward
		/// through the store after a delay; the invite pack grants only on a valid Facebook result.
		/// </summary>
		public void DoFreeAction(string storeId)
		{
			switch(storeId)
			{
				// Pack ids are matched exactly; storeId is captured by the delayed lambda and
				// passed unchanged to the store.
				case "pack.free.like":
					Application.OpenURL("http://route.studio.example/?location=antyzfacebook");
					// After 0.25 seconds the store action runs, whatever happens on the opened
					// page.
					TimerUtil.instance.CreateDelay(
						0.25f, 
						()=>{ GLStore.MenuInstance.DoFreeAction(storeId); }
					);

					break;
				case "pack.free.invite":
					// The result text is read as JSON and its "to" list counts the invited
					// friends.
					GLFacebookManager.instance.Challenge((FBResult FBResult)=>{
						try
						{
							// Any parse failure, missing "to" key or wrong type throws and is
							// swallowed by the empty catch, so no reward is given.
							var resultJsonDict = 
								Json.Deserialize(FBResult.Text) as Dictionary<string, object>;
							var requestList = resultJsonDict["to"] as List<object>;
							var count = requestList.Count;
							// Example: inviting 3 friends grants the pack; inviting 1 grants
							// nothing.
							if(count >= 2)
							{
								GLStore.MenuInstance.DoFreeAction(storeId);
							}
						}
						catch(Exception)
						{
						}
					});
					break;
				case "pack.free.follow":
					Application.OpenURL("http://route.studio.example/?location=antyztwitter");
					TimerUtil.instance.CreateDelay(
						0.25f, 
						()=>{ GLStore.MenuInstance.DoFreeAction(storeId); }
					);
					break;
				case "pack.free.subscribe":
					Application.OpenURL("http://route.studio.example/?location=youtube");
					TimerUtil.instance.CreateDelay(
						0.25f, 
						()=>{ GLStore.MenuInstance.DoFreeAction(storeId); }
					);
					break;
				case "pack.free.watch":
					Application.OpenURL("http://route.studio.example/?location=antyztrailer");
					TimerUtil.instance.CreateDelay(
						0.25f, 
						()=>{ GLStore.MenuInstance.DoFreeAction(storeId); }
					);
					break;
				default:
					break;
			}
		}
		#endregion

        #region IGLAchievementsEvents
        public void RecordStoryObject(string obj)
        {
            GLAchievements.instance.RecordStoryObject(obj);
        }
        #endregion
		
        #region Internal
        /// <summary>
        /// FirstTimeLaunched is raised on each VAwake, with no check here, before the retention
        /// service is looked up.
        /// </summary>
        internal override void VAwake()
		{
			base.VAwake();
			
			OnFirstTimeLaunched();
			
			//<-----Services----->
			_retention = FindObjectOfType (typeof(GLRetention)) as GLRetention;
		}
		#endregion
	
		#region MonoBehaviour
		/// <summary>
		/// Removes the named handlers added in VSubscribeToInternal; the anonymous CrystalsPopped
		/// relay is not removed here.
		/// </summary>
		internal void OnDestroy()
		{
			GLAdvertisements.instance.RewardedVideoStateChanged -= 
				OnRewardedVideoStateChanged;
			GLGooglePlay.instance.Authenticated -= 
				OnGooglePlayAuthenticated;
			
			GLICloud.Instance.Initialized -= 
				OnICloudInitialized;
			GLICloud.Instance.ErrorHappened -= 
				OnICloudErrorHappend;
			
			GLNetwork.instance.ConfigReceived -=
				OnConfigReceived;
		}
		#endregion

		#region Protected
        /// <summary>
        /// The Authenticated handler is removed before being added, so running this more than once
        /// leaves a single subscription. Every service's singleton must exist when this runs.
        /// </summary>
        protected override void VSubscribeToInternal()
        {
			//<-----GLGooglePlay----->
			GLGooglePlay.instance.Authenticated -= 
				OnGooglePlayAuthenticated;
			GLGooglePlay.instance.Authenticated += 
				OnGooglePlayAuthenticated;
			
			//<-----GLRetention----->
			FindObjectOfType<GLRetention>().CrystalsPopped +=
				(object sender, CrystalsPoppedEventArgs e) => {
					// Copies the delegate to a local before the null check, then re-raises with
					// this handler as sender.
					EventHandler<CrystalsPoppedEventArgs> handler = CrystalsPopped;
					if(handler != null)
					{
						handler(this, e);
					}					
				};
			
			//<-----GLICloud----->
			GLICloud.Instance.Initialized += 
				OnICloudInitialized;
			GLICloud.Instance.ErrorHappened += 
				OnICloudErrorHappend;
			
			//<-----GLAdvertisements----->
			GLAdvertisements.instance.RewardedVideoStateChanged +=
				OnRewardedVideoStateChanged;
			
			//<-----GLNetwork----->
			GLNetwork.instance.ConfigReceived += 
				OnConfigReceived;
		}
		#endregion
		
		#region Private
		//<-----------Observers----------->
		void OnConfigReceived(object sender, ConfigReceivedEventArgs e)
		{
			EventHandler<ConfigReceivedEventArgs> handler = 
				ConfigReceived;
			if(handler != null)
			{
				handler(this, e);
			}
		}
		
		void OnICloudErrorHappend(object sender, EventArgs e)
		{
			EventHandler handler = 
				ICloudErrorHappened;
			if(handler != null)
			{
				handler(this, e);
			}
		}
		
		void OnICloudInitialized(object sender, EventArgs e)
		{
			EventHandler handler =
				ICloudInitialized;
			if(handler != null)
			{
				handler(this, e);
			}
		}
		
		/// <summary>
		/// Each successful Google Play authentication raises GPSStateChanged with LoggedIn.
		/// </summary>
		void OnGooglePlayAuthenticated(object sender, EventArgs e)
		{
			var args = new GPSStateChangedEventArgs(GPSState.LoggedIn);
			OnGPSStateChanged(args);
		}
		#endregion
		
		#region Utils
		/// <summary>
		/// Raises FirstTimeLaunched with empty args.
		/// </summary>
		void OnFirstTimeLaunched()
		{
			EventHandler handler = FirstTimeLaunched;
			if(handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Shared by Logout in GPSAction and by OnGooglePlayAuthenticated.
		/// </summary>
		void OnGPSStateChanged(GPSStateChangedEventArgs args)
		{
			if(GPSStateChanged != null)
			{
				GPSStateChanged(this, args);
			}
		}
		
		void OnRewardedVideoStateChanged(object sender, RewardedVideoStateChangedEventArgs args)
		{
			EventHandler<RewardedVideoStateChangedEventArgs> handler
                = RewardedVideoStateChanged;
			if(handler != null)
			{
				handler(this, args);
			}
		}
		#endregion
	}
}

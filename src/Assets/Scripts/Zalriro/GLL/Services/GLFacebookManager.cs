/*
 * Logs the player in to Facebook, loads their profile and friends, posts the sum of the level
 * highscores and ranks the player in the app's scores, raising events the views subscribe to. Each
 * action goes through Connect, which logs in if needed and loads the profile and friends before it
 * calls the next step, so those steps find _me set. A level win posts and ranks the score, and a
 * loss picks a friend ahead to beat. Failures are logged, raised as OnFacebookError, and stop the
 * chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using Lib.GameEngine.States;
using MiniJSON;
using UnityEngine;
using Zalriro.GameData;
using Zalriro.GameLogic.Interfaces;

namespace Zalriro.GameLogic
{
	/// <summary>
	/// errorType is an ErrorType cast to int, as Error raises it.
	/// </summary>
	public delegate void OnFacebookLoggedHandler(GLFacebookProfile profile);
	public delegate void OnFacebookLoadingHandler();
	public delegate void OnFacebookDisconnectedHandler();
	public delegate void OnFacebookRankedHandler(List<GLFacebookProfile> serverRanking, GLFacebookProfile myProfile, Dictionary<long, GLFacebookProfile> friendsPlaying);
	public delegate void OnFacebookErrorHandler(int errorType, string message);
	public delegate void OnFacebookRandomAchieverHandler(long id, string achieverName);

	public class GLFacebookManager : GameBehaviour
	{
		// The manager hands the achiever over as a profile; GLEventsHandler relays it as (id, name).
		public delegate void OnFacebookRandomAchieverHandler(GLFacebookProfile randomAchiever);

		const string PERMISSIONS = "public_profile,user_friends,publish_actions";
		/// <summary>
		/// Block size of the shown ranking: the top three, then three around the player.
		/// </summary>
		const int SHOWN_RANKS = 3;

		public static GLFacebookManager instance;

		public event OnFacebookLoggedHandler OnFacebookLogged;
		public event OnFacebookLoadingHandler OnFacebookLoading;
		public event OnFacebookDisconnectedHandler OnFacebookDisconnected;
		public event OnFacebookRankedHandler OnFacebookRanked;
		public event OnFacebookErrorHandler OnFacebookError;
		public event OnFacebookRandomAchieverHandler OnFacebookRandomAchiever;

		/// <summary>
		/// Null until a profile fetch succeeds and again after Logout; while it is null, Login and
		/// Connect fetch it again.
		/// </summary>
		GLFacebookProfile _me;
		Dictionary<long, GLFacebookProfile> _friends = new Dictionary<long, GLFacebookProfile>();

		internal void Awake()
		{
			if (instance != null && instance != this)
			{
				DestroyImmediate(this);
				return;
			}
			instance = this;
			FB.Init(null);
		}

		internal override void VAwake()
		{
			// Each scene subscribes again: drop the listeners of the scene before.
			OnFacebookLogged = null;
			OnFacebookLoading = null;
			OnFacebookDisconnected = null;
			OnFacebookRanked = null;
			OnFacebookError = null;
			OnFacebookRandomAchiever = null;

			base.VAwake();
		}

		internal override void VStart()
		{
			base.VStart();

			// Subscribed in VStart, after the level's views: the Win panel shows before the ranking comes.
			GLLevelStates level = GameManager.instance as GLLevelStates;
			if (level != null)
			{
				level.OnLevelStateChanged += OnLevelStateChanged;
			}
		}

		public void Login(bool saveScores, bool getAchiever, bool share)
		{
			// The requested steps start in this order, each as its own request; none of them runs
			// when login or the profile fetch fails.
			Action next = () =>
			{
				if (saveScores) SaveScoreAndRank();
				if (getAchiever) FindAchiever();
				if (share) ShareScore();
			};

			if (FB.IsLoggedIn && _me != null)
			{
				Logged();
				next();
				return;
			}

			Loading();
			Connect(next);
		}

		public void Logout()
		{
			FB.Logout();
			_me = null;
			_friends.Clear();

			if (OnFacebookDisconnected != null) OnFacebookDisconnected();
		}

		// Tells the listeners of a new scene that the player is logged in.
		public void GetFacebookLoginProcess()
		{
			if (!FB.IsLoggedIn) return;

			// With no profile yet, FetchProfile raises Logged itself once the profile loads.
			if (_me != null) Logged();
			else FetchProfile(() => { });
		}

		public void ShareScore()
		{
			// When not logged in, Login comes back here with share only and the player now logged
			// in, so this branch runs once.
			if (!FB.IsLoggedIn)
			{
				Login(false, false, true);
				return;
			}

			string caption = string.Format("I scored {0} on level {1}!", GLScores.instance.score, GDDataManager.ModelGame.currentLevelData.levelId);
			FB.Feed(link: "http://links.studio.example/?location=zalriro", linkName: "Zalriro", linkCaption: caption, callback: (FBResult result) =>
			{
				if (result.Error != null) Error(ErrorType.FEED, result.Error);
			});
		}

		public void Challenge(Action<FBResult> callback)
		{
			// The callback gets the raw result, errors included; they do not go through Error.
			Connect(() => FB.AppRequest("Come and dig with me in Zalriro!", title: "Zalriro", callback: (FBResult result) =>
			{
				if (callback != null) callback(result);
			}));
		}

		void OnLevelStateChanged(LevelState state)
		{
			// A level end never prompts a login: only a player who is already logged in gets
			// ranked.
			if (!FB.IsLoggedIn) return;

			if (state == LevelState.Won)
			{
				Loading();
				Connect(SaveScoreAndRank);
			}
			else if (state == LevelState.Lost)
			{
				Connect(FindAchiever);
			}
		}

		// Logged in with the profile and friends known, then next.
		void Connect(Action next)
		{
			if (!FB.IsLoggedIn)
			{
				FB.Login(PERMISSIONS, (FBResult result) =>
				{
					// A cancelled login comes back with no error and FB.IsLoggedIn false; it is
					// reported as "Login cancelled".
					if (result.Error != null || !FB.IsLoggedIn)
						Error(ErrorType.LOGIN, result.Error ?? "Login cancelled");
					else
						FetchProfile(next);
				});
			}
			else if (_me == null)
			{
				FetchProfile(next);
			}
			else
			{
				next();
			}
		}

		void FetchProfile(Action next)
		{
			// Two chained requests. _me and _friends change only when both succeed, so a failed
			// fetch leaves them as they were.
			FB.API("me?fields=id,first_name", HttpMethod.GET, (FBResult me) =>
			{
				if (me.Error != null)
				{
					Error(ErrorType.LOGIN, me.Error);
					return;
				}

				FB.API("me/friends?fields=id,first_name", HttpMethod.GET, (FBResult friends) =>
				{
					if (friends.Error != null)
					{
						Error(ErrorType.LOGIN, friends.Error);
						return;
					}

					_me = Profile(Json.Deserialize(me.Text) as Dictionary<string, object>);
					_friends.Clear();
					foreach (Dictionary<string, object> friend in Data(friends))
					{
						GLFacebookProfile profile = Profile(friend);
						_friends[profile.id] = profile;
					}

					Logged();
					next();
				});
			});
		}

		// Posts the player's game score (the sum of the levels' best scores), then ranks the player among the friends.
		void SaveScoreAndRank()
		{
			// Sums every level's highscore: levels at 120, 0 and 85 post a score of 205.
			int total = 0;
			foreach (var world in GDDataManager.ModelGame.worlds)
				foreach (var level in world.levels)
					total += level.highscore;

			var form = new Dictionary<string, string> { { "score", total.ToString() } };
			FB.API("me/scores", HttpMethod.POST, (FBResult posted) =>
			{
				if (posted.Error != null)
				{
					Error(ErrorType.LOGIN, posted.Error);
					return;
				}

				RequestScores((List<GLFacebookProfile> ranking) =>
				{
					// A player absent from app/scores falls back to _me, whose IndexOf is -1.
					GLFacebookProfile myProfile = ranking.FirstOrDefault(p => p.id == _me.id) ?? _me;
					int mine = ranking.IndexOf(myProfile);
					List<GLFacebookProfile> shown = ranking.Take(SHOWN_RANKS).ToList();
					if (ranking.Count > SHOWN_RANKS)
					{
						// The second block starts at the entry before the player's, but never
						// before index 3, so it does not repeat the top three, and never after
						// Count - 3. With 10 ranked, a player at index 6 shows 5 to 7, at 1 shows
						// 3 to 5, and at 9 shows 7 to 9. With 4 ranked, only index 3 is added.
						int first = Mathf.Max(SHOWN_RANKS, Mathf.Min(mine - 1, ranking.Count - SHOWN_RANKS));
						shown.AddRange(ranking.Skip(first).Take(SHOWN_RANKS));
					}

					Dictionary<long, GLFacebookProfile> playing = ranking.Where(p => _friends.ContainsKey(p.id)).ToDictionary(p => p.id);
					if (OnFacebookRanked != null) OnFacebookRanked(shown, myProfile, playing);
				});
			}, form);
		}

		// A friend ahead of the player, picked at random; null when the player leads.
		void FindAchiever()
		{
			RequestScores((List<GLFacebookProfile> ranking) =>
			{
				GLFacebookProfile me = ranking.FirstOrDefault(p => p.id == _me.id);
				// With no score for the player, every ranked friend counts as ahead; a friend tied
				// with the player does not.
				List<GLFacebookProfile> ahead = ranking.Where(p => _friends.ContainsKey(p.id) && (me == null || p.score > me.score)).ToList();
				// Random.Range with ints excludes its upper bound, so each friend ahead can be
				// picked.
				GLFacebookProfile achiever = ahead.Count > 0 ? ahead[UnityEngine.Random.Range(0, ahead.Count)] : null;

				if (OnFacebookRandomAchiever != null) OnFacebookRandomAchiever(achiever);
			});
		}

		void RequestScores(Action<List<GLFacebookProfile>> callback)
		{
			FB.API("app/scores", HttpMethod.GET, (FBResult result) =>
			{
				if (result.Error != null)
				{
					Error(ErrorType.LOGIN, result.Error);
					return;
				}

				// rank numbers the entries from 1 in the order the response lists them.
				var ranking = new List<GLFacebookProfile>();
				foreach (Dictionary<string, object> entry in Data(result))
				{
					GLFacebookProfile user = Profile(entry["user"] as Dictionary<string, object>);
					// The name comes from the player's or a friend's loaded profile when one is
					// known, else from the entry's user.
					GLFacebookProfile known = user.id == _me.id ? _me : _friends.ContainsKey(user.id) ? _friends[user.id] : user;
					ranking.Add(new GLFacebookProfile { id = user.id, firstName = known.firstName, score = Convert.ToInt32(entry["score"]), rank = ranking.Count + 1 });
				}
				callback(ranking);
			});
		}

		static IEnumerable<object> Data(FBResult result)
		{
			var json = Json.Deserialize(result.Text) as Dictionary<string, object>;
			// Empty when the text is not a JSON object or has no data, so the callers' loops run
			// zero times.
			return json != null && json.ContainsKey("data") ? (List<object>)json["data"] : new List<object>();
		}

		static GLFacebookProfile Profile(Dictionary<string, object> user)
		{
			object name;
			// Uses first_name, else name; a user with neither gets a null first name. The id
			// arrives as a string and is parsed.
			if (!user.TryGetValue("first_name", out name)) user.TryGetValue("name", out name);
			return new GLFacebookProfile { id = long.Parse((string)user["id"]), firstName = (string)name };
		}

		void Logged()
		{
			if (OnFacebookLogged != null) OnFacebookLogged(_me);
		}

		void Loading()
		{
			if (OnFacebookLoading != null) OnFacebookLoading();
		}

		void Error(ErrorType type, string message)
		{
			// Logged as a warning and raised with the type as an int; the failed step goes no
			// further.
			Debug.LogWarning("Facebook error (" + type + "): " + message);
			if (OnFacebookError != null) OnFacebookError((int)type, message);
		}
	}
}

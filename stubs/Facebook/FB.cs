// Stand-in for the Facebook SDK 6 for Unity (FB, FBResult, FacebookDelegate, Facebook.HttpMethod): a local user and four stand-in friends held in memory (fresh for each data folder), every call logged and answered at once.
using System.Collections.Generic;
using System.Linq;
using Facebook;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook {
	public enum HttpMethod { GET, POST, DELETE }
}

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();

public class FBResult {
	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }

	internal FBResult(string text, string error = null, Texture2D texture = null) {
		Text = text;
		Error = error;
		Texture = texture;
	}
}

public static class FB {
	class User {
		public string id, first_name;
		public int? score;
	}

	class State {
		public bool initialized, loggedIn;
		public int lastId;
		public List<User> users = new List<User> {
			new User { id = "10000001", first_name = "Player" },
			new User { id = "10000002", first_name = "Ana", score = 4200 },
			new User { id = "10000003", first_name = "Leo", score = 900 },
			new User { id = "10000004", first_name = "Mia", score = 2600 },
			new User { id = "10000005", first_name = "Tom", score = 350 },
		};
		public User Me { get { return users[0]; } }
		public string NewId() { return (++lastId).ToString(); }
	}

	static State _state;
	static string _statePath;

	static State S {
		get {
			if(_state == null || _statePath != Application.persistentDataPath) {
				_state = new State();
				_statePath = Application.persistentDataPath;
			}
			return _state;
		}
	}

	public static bool IsLoggedIn { get { return S.loggedIn; } }

	public static void Init(InitDelegate onInitComplete) {
		S.initialized = true;
		Debug.Log("Facebook: Init");
		if(onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback = null) {
		FBResult result;
		if(!S.initialized) {
			result = Fail("FB.Init() has not been called");
		} else {
			S.loggedIn = true;
			// Login opens no dialog and grants every permission in scope, whereas the real SDK
			// shows a dialog where the player may cancel or decline permissions.
			result = Answer(new { is_logged_in = true, user_id = S.Me.id, granted_permissions = scope });
		}
		Debug.Log("Facebook: Login (" + scope + ") " + Describe(result));
		if(callback != null) callback(result);
	}

	public static void Logout() {
		S.loggedIn = false;
		Debug.Log("Facebook: Logout");
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null) {
		Call(query, method, formData, null, callback);
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData) {
		Call(query, method, null, formData, callback);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", FacebookDelegate callback = null) {
		// When logged in, Feed posts at once with no dialog, whereas the real SDK opens a share
		// dialog that the player can cancel.
		FBResult result = S.loggedIn ? null : Fail("Not logged in");
		if(result == null) {
			string id = S.Me.id + "_" + S.NewId();
			result = Answer(new { post_id = id });
		}
		Debug.Log("Facebook: Feed \"" + linkName + ": " + linkCaption + "\" " + Describe(result));
		if(callback != null) callback(result);
	}

	public static void AppRequest(string message, string[] to = null, string data = "", string title = "", FacebookDelegate callback = null) {
		FBResult result = S.loggedIn ? null : Fail("Not logged in");
		if(result == null) {
			// The request dialog: the stand-in player picks every friend offered.
			string[] recipients = to ?? S.users.Skip(1).Select(u => u.id).ToArray();
			string id = S.NewId();
			result = Answer(new { request = id, to = recipients });
		}
		Debug.Log("Facebook: AppRequest \"" + message + "\" " + Describe(result));
		if(callback != null) callback(result);
	}

	static void Call(string query, HttpMethod method, Dictionary<string, string> form, WWWForm wwwForm, FacebookDelegate callback) {
		FBResult result = Request(query.TrimStart('/').Split('?')[0], method, form, wwwForm);
		Debug.Log("Facebook: API " + method + " " + query + " " + Describe(result));
		if(callback != null) callback(result);
	}

	static FBResult Request(string path, HttpMethod method, Dictionary<string, string> form, WWWForm wwwForm) {
		State s = S;
		if(!s.initialized) return Fail("FB.Init() has not been called");
		string[] parts = path.Split('/');
		User user = parts[0] == "me" ? s.Me : s.users.FirstOrDefault(u => u.id == parts[0]);
		if(user != null && parts.Length == 2 && parts[1] == "picture" && method == HttpMethod.GET)
			return new FBResult(string.Empty, null, new Texture2D(1, 1));
		if(!s.loggedIn) return Fail("An active access token must be used to query information about the current user.");
		string head = parts[0] == "app" ? "app" : user == s.Me ? "me" : parts[0];
		switch(head + path.Substring(parts[0].Length) + "|" + method) {
			case "me|GET":
				return Answer(new { id = s.Me.id, first_name = s.Me.first_name });
			case "me/friends|GET":
				return Answer(new { data = s.users.Skip(1).Select(u => new { id = u.id, first_name = u.first_name }) });
			case "me/scores|GET":
				return Scores(s.users.Take(1));
			case "app/scores|GET":
				return Scores(s.users);
			case "me/scores|POST":
				int score;
				if(form == null || !form.ContainsKey("score") || !int.TryParse(form["score"], out score))
					return Fail("(#100) The parameter score is required");
				s.Me.score = score;
				return new FBResult("true");
			case "me/photos|POST":
				if(wwwForm == null) return Fail("(#324) Requires upload file");
				string id = s.NewId();
				return Answer(new { id = id, post_id = s.Me.id + "_" + id });
		}
		// Only the queries above are served; any other Graph path fails here, though the Graph API
		// would answer it.
		return Fail("Unsupported " + method + " request: " + path);
	}

	static FBResult Scores(IEnumerable<User> users) {
		return Answer(new { data = users.Where(u => u.score.HasValue).OrderByDescending(u => u.score.Value)
			.Select(u => new { user = new { id = u.id, name = u.first_name }, score = u.score.Value }) });
	}

	static FBResult Answer(object value) {
		return new FBResult(JsonConvert.SerializeObject(value));
	}

	static FBResult Fail(string error) {
		return new FBResult(null, error);
	}

	static string Describe(FBResult result) {
		return result.Error != null ? "-> error: " + result.Error : "-> " + (result.Texture != null ? "picture" : result.Text);
	}
}

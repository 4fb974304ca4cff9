// Stand-in for the Facebook SDK. Sign-in is not rebuilt: FB.Init and FB.Login complete with a
// local user taken from a setting (LocalUserId and LocalFriends, which the start fills), and FB.API
// answers the two queries the game sends: the user with its friends, and the address of the blank
// picture the game ships, which WWW loads. As the SDK's do, the answers come on a later frame. Json.Deserialize
// hands on to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate ();
	public delegate void FacebookDelegate (FBResult result);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers long or double.</summary>
		public static object Deserialize (string json)
		{
			try {
				using (JsonDocument doc = JsonDocument.Parse (json))
					return Convert (doc.RootElement);
			} catch (JsonException) {
				return null;
			}
		}

		static object Convert (JsonElement e)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> obj = new Dictionary<string, object> ();
				foreach (JsonProperty p in e.EnumerateObject ())
					obj [p.Name] = Convert (p.Value);
				return obj;
			case JsonValueKind.Array:
				List<object> list = new List<object> ();
				foreach (JsonElement item in e.EnumerateArray ())
					list.Add (Convert (item));
				return list;
			case JsonValueKind.String: return e.GetString ();
			case JsonValueKind.Number: return e.TryGetInt64 (out long l) ? (object)l : e.GetDouble ();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}

public class FBResult
{
	public FBResult (string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	/// <summary>The setting: the local user's id; none means login fails.</summary>
	public static string LocalUserId;

	/// <summary>The setting: the local user's friends, id to name.</summary>
	public static Dictionary<string, string> LocalFriends = new Dictionary<string, string> ();

	public static bool IsLoggedIn { get; private set; }

	public static void Init (InitDelegate onInitComplete) { Answers.Later (() => onInitComplete ()); }

	public static void Login (string scope, FacebookDelegate callback)
	{
		Answers.Later (() => {
			IsLoggedIn = !string.IsNullOrEmpty (LocalUserId);
			callback (IsLoggedIn ? new FBResult ("{}", null) : new FBResult (null, "Login failed: no local user set"));
		});
	}

	public static void API (string query, HttpMethod method, FacebookDelegate callback)
	{
		Answers.Later (() => Answer (query, callback));
	}

	static void Answer (string query, FacebookDelegate callback)
	{
		if (!IsLoggedIn) {
			callback (new FBResult (null, "Not logged in"));
			return;
		}
		if (query.StartsWith ("/me/?fields=id,friends")) {
			List<object> friends = new List<object> ();
			foreach (KeyValuePair<string, string> f in LocalFriends)
				friends.Add (new Dictionary<string, string> { { "id", f.Key }, { "name", f.Value } });
			callback (new FBResult (JsonSerializer.Serialize (new Dictionary<string, object> {
				{ "id", LocalUserId }, { "friends", new Dictionary<string, object> { { "data", friends } } },
			}), null));
			return;
		}
		Match picture = Regex.Match (query, @"^/([^/?]+)/picture");
		if (picture.Success && (picture.Groups [1].Value == LocalUserId || LocalFriends.ContainsKey (picture.Groups [1].Value))) {
			callback (new FBResult (JsonSerializer.Serialize (new Dictionary<string, object> {
				{ "data", new Dictionary<string, object> { { "url", new System.Uri (BlankPicture ()).AbsoluteUri }, { "is_silhouette", true } } },
			}), null));
			return;
		}
		callback (new FBResult (null, "Unsupported query: " + query));
	}

	// The game's own blank picture, which it ships.
	static string BlankPicture ()
	{
		return Path.Combine (Resources.folder, "Races", "icon_missing.png");
	}
}

/// <summary>Runs the SDK's answers in the next frame's Update, on a hidden object that survives level loads.</summary>
sealed class Answers : MonoBehaviour
{
	static readonly List<System.Action> s_due = new List<System.Action> ();
	static Answers s_runner;

	public static void Later (System.Action answer)
	{
		if (s_runner == null) {
			GameObject go = new GameObject ("(FB)");
			Object.DontDestroyOnLoad (go);
			s_runner = go.AddComponent<Answers> ();
		}
		s_due.Add (answer);
	}

	void Update ()
	{
		System.Action[] due = s_due.ToArray ();
		s_due.Clear ();
		foreach (System.Action answer in due)
			answer ();
	}
}

/*
 * Wraps the Facebook SDK in a singleton that is created on first use by any static method that
 * calls Prepare. Init starts the SDK and logs in when needed. Once logged in, a refresh asks the
 * Graph API for the user's id and friends, builds one FriendFbData per friend plus one for the
 * user, and requests a 128×128 picture for each. Each picture takes two steps: a Graph call
 * returns the image URL, then that URL is downloaded, and the result is matched back to its entry
 * by the Graph path. When the count of outstanding pictures reaches zero, FriendsAvailable fires
 * with the full list and a new refresh may start.
 */
using System.Collections.Generic;
using System.Collections;
using Facebook;
using UnityEngine;

public class CaldetorFB
{
    public delegate void OnFriendsAvailable(List<FriendFbData> friends);
    public event OnFriendsAvailable FriendsAvailable;

    public delegate void OnFbIdAvailable(string id);
    public event OnFbIdAvailable FbIdAvailable;

    public delegate void OnFbConnectFailed();
    public event OnFbConnectFailed FbConnectFailed;
    
    public List<FriendFbData> Friends;

    private string Id_;
    public string Id
    {
        get
        {
            return Id_;
        }
        // Every assignment raises FbIdAvailable, even when the value is unchanged, and
        // DeserializeFriends assigns it on each refresh that gets a response.
        private set
        {
            Id_ = value;
            Debug.Log("SETTING MY FB ID " + value);
            if (FbIdAvailable != null)
                FbIdAvailable(Id_);
        }
    }

    private static CaldetorFB instance;

    private bool refreshing;
    /// <summary>
    /// Counts pictures asked for in the current refresh and not yet answered; PictureCallback ends
    /// the refresh when it falls to zero.
    /// </summary>
    private int pictureRequests;

    private bool loggedIn;

    /// <summary>
    /// Keyed by the Graph picture path from GetPictureURL, not by the friend id, because that path
    /// is what comes back with each loaded picture.
    /// </summary>
    private Dictionary<string, FriendFbData> urlToFriendMap;

    private CaldetorFB()
    {
    }

    // ---------------------------------------
    // Static API (using singleton)
    // ---------------------------------------

    public static void Init()
    {
        Prepare();
        // When already logged in, the SDK is not initialized again, so a repeated Init only makes
        // sure the singleton exists.
        if (!IsLoggedIn())
            instance.Init_instance();
    }

    public static void RegisterOnFriendsAvailable(OnFriendsAvailable cb)
    {
        Prepare();
        instance.FriendsAvailable += cb;
    }

    public static void UnregisterOnFriendsAvailable(OnFriendsAvailable cb)
    {
        Prepare();
        instance.FriendsAvailable -= cb;
    }

    public static void RegisterOnFbIdAvailable(OnFbIdAvailable cb)
    {
        Prepare();
        instance.FbIdAvailable += cb;
    }

    public static void UnregisterOnFbIdAvailable(OnFbIdAvailable cb)
    {
        Prepare();
        instance.FbIdAvailable -= cb;
    }

    public static void RegisterOnFbConnectFailed(OnFbConnectFailed cb)
    {
        Prepare();
        instance.FbConnectFailed += cb;
    }

    public static void UnregisterOnFbConnectFailed(OnFbConnectFailed cb)
    {
        Prepare();
        instance.FbConnectFailed -= cb;
    }

    /// <summary>
    /// Prepare the singleton.
    /// Checks whether a singleton exists already, and then creates a new instance if not
    /// </summary>
    private static void Prepare()
	{
		if (instance == null)
		{
			instance = new CaldetorFB ();
		}
	}
	
    public static bool IsLoggedIn()
    {
        return instance.loggedIn;
    }
    // ---------------------------------------
    // Instance methods
    // ---------------------------------------

    private void Init_instance()
    {
        FB.Init(InitReady);
    }

    /// <summary>
    /// Runs once the SDK has initialized. An existing session goes straight to LoggedIn; otherwise
    /// a login is started.
    /// </summary>
    private void InitReady()
    {
        if (FB.IsLoggedIn)
            LoggedIn();
        else
            LogIn();
    }

    /// <summary>
    /// On a failed login only FbConnectFailed is raised and loggedIn stays false, so Refresh keeps
    /// returning early until a later login succeeds.
    /// </summary>
    private void LoginReady(FBResult result)
    {
        if (FB.IsLoggedIn)
        {
            LoggedIn();
        } else
        {
            Debug.Log("FB not logged in: login failed!");
            if (FbConnectFailed != null)
                FbConnectFailed();
        }
    }

    private void OnHideUnity(bool shown)
    {
        return;
    }

    private void LoggedIn()
    {
        // Must be set before Refresh_instance, which returns early while it is false.
        loggedIn = true;
        Refresh_instance();
    }

    private void LogIn()
    {
        // The scope string is empty, so no extra permissions are requested.
        FB.Login(string.Empty, LoginReady);
    }

    public static void Refresh()
    {
        Prepare();
        instance.Refresh_instance();
    }

    private void Refresh_instance()
    {
        if (!loggedIn)
        {
            Debug.Log("FB not logged in yet...");
            return;
        }
        // A refresh still waiting for its friend list or its pictures blocks new ones.
        // ParseFriends clears the flag on error, and PictureCallback clears it after the last
        // picture.
        if (refreshing)
            return;

        refreshing = true;
        FB.API("/me/?fields=id,friends", HttpMethod.GET, ParseFriends);
    }

    private void ParseFriends(FBResult result)
    {
        // A failed request ends the refresh, so a later one can run.
        if (result.Error != null)
        {
            Debug.Log(result.Error);
            refreshing = false;
            return;
        }
        // DeserializeFriends also sets Id as a side effect, so the user's own entry below is built
        // with the fresh id.
        List<Dictionary<string, string>> deserialized = DeserializeFriends(result.Text);
        Friends = new List<FriendFbData>();
        urlToFriendMap = new Dictionary<string, FriendFbData>();

        foreach (Dictionary<string, string> friend in deserialized)
            ConstructFbData(friend["id"], friend["name"]);

        // Because the user's own entry is added, even an empty friend list gives one picture
        // request whose callback ends the refresh.
        ConstructFbData(Id, "TODO: My FB Name");
    }

    private void ConstructFbData(string id, string name)
    {
        string key = GetPictureURL(id, width: 128, height: 128);
        LoadPictureAPI(key, PictureCallback);
        pictureRequests++;

        FriendFbData ffd = new FriendFbData();
        ffd.Id = id;
        ffd.Name = name;
        Friends.Add(ffd);
        // Two entries with the same id share one key. The later one replaces the earlier in the
        // map, both callbacks fill the later one, and the earlier gets no icon.
        urlToFriendMap[key] = ffd;    
    }

    private void PictureCallback(Texture texture, string key)
    {
        pictureRequests--;
        // A null texture, as passed when the Graph call fails, logs this warning and leaves the
        // entry's Icon null.
        if (!(texture is Texture2D))
        {
            Debug.Log("Wrong texture type!");
        }
        urlToFriendMap[key].Icon = (Texture2D)texture;
        // With 3 friends plus the user, 4 requests are counted. The fourth callback brings the
        // count to 0, clears refreshing and raises FriendsAvailable once.
        if (pictureRequests <= 0)
        {
            refreshing = false;
            if (FriendsAvailable != null)
                FriendsAvailable(Friends);
        }
    }

    private static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    { 
        // An id of "42" with width and height 128 gives
        // "/42/picture?g&width=128&height=128&redirect=false". Since the query always ends with
        // redirect=false, it is never empty and the "?g" prefix is always added. redirect=false
        // makes the call return JSON holding the image URL rather than the image.
        string url = string.Format("/{0}/picture", facebookID); 
        string query = width != null ? "&width=" + width.ToString() : string.Empty; 
        query += height != null ? "&height=" + height.ToString() : string.Empty; 
        query += type != null ? "&type=" + type : string.Empty; 
        query += "&redirect=false";
        
        // url fragment tags don't work without this hack 
        if (query != string.Empty) 
            url = url + "?g" + query; 
        
        return url; 
    }

    /// <summary>
    /// Expects an object with "id" and optionally "friends" holding a "data" list of objects with
    /// "id" and "name", and returns one string map per friend. A null or empty response gives an
    /// empty list and leaves Id unchanged.
    /// </summary>
    public static List<Dictionary<string, string>> DeserializeFriends(string response)
    {
        var result = new List<Dictionary<string, string>>();
        
        if (!string.IsNullOrEmpty(response))
        {
            var responseObject = Facebook.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
            instance.Id = (string)responseObject["id"];
            object obj = 0;
            if (responseObject.TryGetValue("friends", out obj))
            {
                var friendList = new List<object>();
                var dict = obj as Dictionary<string, object>;
                friendList.AddRange((List<object>)dict["data"]);
                foreach (object item in friendList)
                {
                    var dictionary = (Dictionary<string, object>)item;
                    var friend = new Dictionary<string, string>();
                    friend["id"] = (string)dictionary["id"];
                    friend["name"] = (string)dictionary["name"];
                    result.Add(friend);
                }
            }
        }
        return result;
    }

    delegate void LoadPictureCallback(Texture texture, string key);

    /// <summary>
    /// After the download, it passes back the Graph path rather than the downloaded URL, since
    /// urlToFriendMap is keyed by that path.
    /// </summary>
    private static IEnumerator LoadPictureEnumerator(string url, LoadPictureCallback callback, string key)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(www.texture, key);
        www.Dispose();
    }

    static void LoadPictureAPI(string url, LoadPictureCallback cb)
    {
        FB.API(url, HttpMethod.GET, delegate(FBResult result)
        {
            if (result.Error != null)
            {
                Debug.Log(result.Error);
                // Counted down as a picture that did not load, so the last one still ends the refresh.
                cb(null, url);
                return;
            }
            // The image location is read from the JSON body of the Graph response.
            string imageUrl = DeserializePictureURLString(result.Text);
            ApplicationFocusController.BeginCoroutine(LoadPictureEnumerator(imageUrl, cb, url));
        });
    }

    static string DeserializePictureURLString(string response) 
    { 
        return DeserializePictureURLObject(Facebook.MiniJSON.Json.Deserialize(response)); 
    }

    /// <summary>
    /// Reads picture["data"]["url"] and returns null when the data object has no "url".
    /// </summary>
    static string DeserializePictureURLObject(object pictureObj) 
    { 
        var picture = (Dictionary<string, object>)pictureObj;
        var pictureData = (Dictionary<string, object>)picture["data"];
        object imageUrl = null;
        if(pictureData.TryGetValue("url", out imageUrl))
        {
            return (string)imageUrl;
        }
        return null;
    }
}

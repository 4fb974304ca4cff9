/*
 * Pairs the player's Facebook friends with their cloud career data, builds progress, best-time and
 * skill lists from those pairs, and offers Android share actions. The friend list arrives through
 * the callback registered in the constructor, which stores it and calls Refresh. Refresh asks
 * cloud storage for those friends' careers, and DataFetched rebuilds the pairing and raises
 * DataUpdated. The query methods read only that pairing, so they return empty lists until a fetch
 * has completed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class Friends
{
	public delegate void OnDataUpdated();
	public OnDataUpdated DataUpdated;
	
	private const string SHARE_SUBJECT = "Going fast on the Fast Side of the Moon!";
	/// <summary>
	/// Every share method fills the {0} placeholder with ExternalUrl.MAGIC_URL.
	/// </summary>
	private const string SHARE_TEXT = "I'm fast in Fast Side of the Moon. Install the game and try to beat me: {0}";
	
	private List<FriendFbData>					m_fbFriends;
	/// <summary>
	/// Keyed by entries of m_fbFriends, so a career is kept only for someone in the current friend
	/// list.
	/// </summary>
	private Dictionary<FriendFbData,CareerData> m_friendsData;
	
	private static Friends s_instance;
	private Friends()
	{
		CaldetorFB.RegisterOnFriendsAvailable(SetFriends);
		m_friendsData = new Dictionary<FriendFbData,CareerData>();
		m_fbFriends = new List<FriendFbData>();
	}
	
	public static Friends Instance {
		get {
			if (s_instance == null)
				s_instance = new Friends();
			return s_instance;
		}
	}
	
	private void SetFriends(List<FriendFbData> friends)
	{
		m_fbFriends = friends;
		Refresh();
	}
	
	public void Refresh()
	{
		List<string> fbIds = new List<string>();
		foreach(FriendFbData f in m_fbFriends)
		{
			fbIds.Add(f.Id);
		}
		// Each call starts a new request with its own DataFetched subscription; an empty friend
		// list still sends a request, with no ids in it.
		CloudStorage.RequestHandle<List<CareerData>> request = CloudStorage.LoadFBFriendsWithIds(fbIds);
		request.OnRequestComplete+=DataFetched;
	}
	
	private void DataFetched(List<CareerData> data)
	{
		// A null result leaves the previous pairing in place and raises no update.
		if(data == null) return;
		m_friendsData.Clear();
		foreach(CareerData d in data)
		{
			FriendFbData fbData = GetFbData(d.FacebookId);
			if(fbData != null)
			{
				// If two careers carry the same Facebook id, the first one returned is kept and
				// later ones are logged and dropped.
				if(!m_friendsData.ContainsKey(fbData))
				{
					m_friendsData.Add(fbData,d);
				}
				else
				{
					Debug.Log("Ignoring duplicate friend data for " + fbData.Name);
				}
			}
			else
			{
				Debug.Log("Wrong career, not in friend list " + d.PlayerName);
			}
		}
		if(DataUpdated != null)
			DataUpdated();
	}
	
	public List<string> GetIds()
	{
		List<string> ids = new List<string>();
		foreach(KeyValuePair<FriendFbData,CareerData> c in m_friendsData)
		{
			ids.Add(c.Value.PlayerId);
		}
		return ids;
	}
	
	public List<FriendProgress> GetCareerProgress()
	{
		List<FriendProgress> progress = new List<FriendProgress>();
		foreach(KeyValuePair<FriendFbData,CareerData> c in m_friendsData)
		{
			FriendProgress fp = new FriendProgress();
			fp.Data = c.Key;
			fp.CareerNodeId = c.Value.CareerProgress;
			
			// if my own data is stale let's override it
			if(c.Key.Id == GameController.RaceController.Career.FacebookId)
			{
				fp.CareerNodeId = GameController.RaceController.Career.CareerProgress;
			}
			progress.Add(fp);
		}
		return progress;
	
	}
	
	public List<BestRaceTimesItem> GetBestTimes(string raceId)
	{
		List<BestRaceTimesItem> items = new List<BestRaceTimesItem>();
		foreach(KeyValuePair<FriendFbData,CareerData> c in m_friendsData)
		{
			CareerData d = c.Value;
			// Friends with no personal best for this race are left out of the list, not shown
			// without a time.
			if(d.PersonalBests.ContainsKey(raceId))
			{
				BestRaceTimesItem item = new BestRaceTimesItem();
				item.Flag = d.Flag;
				item.PlayerId = d.PlayerId;
				item.PlayerName = c.Key.Name;
				item.RaceId = raceId;				
				item.Time = d.PersonalBests[raceId];
				items.Add(item);
			}
		}
		// Sorted by ascending time, fastest first: times 61.2 and 58.4 come out as 58.4 then 61.2.
		// List.Sort is not stable, so equal times may swap places.
		items.Sort(delegate(BestRaceTimesItem x, BestRaceTimesItem y) {
			if(x.Time < y.Time) return -1;
			if(x.Time > y.Time) return 1;
			return 0;
		});
		return items;		
	}
	
	public List<SkillRankingsItem> GetSkillRankings()
	{
		List<SkillRankingsItem> items = new List<SkillRankingsItem>();
		foreach(KeyValuePair<FriendFbData,CareerData> c in m_friendsData)
		{
			CareerData d = c.Value;
			
			SkillRankingsItem item = new SkillRankingsItem();
			item.Flag = d.Flag;
			item.PlayerId = d.PlayerId;
			item.PlayerName = c.Key.Name;
			item.SkillRating = d.PlayerRating;
			items.Add(item);
		}
		
		// Unlike GetBestTimes, this list is not sorted.
		return items;						
	}
	
	private FriendFbData GetFbData(string fbId)
	{
		// Linear search that returns the first friend with this id, or null if there is none.
		return m_fbFriends.Find(x => x.Id == fbId);
	}
	
    public void ShareRaceResult(Texture2D image)
    {
        string message = string.Format(SHARE_TEXT, ExternalUrl.MAGIC_URL);
        Tracking.BusinessEvent(Tracking.BusinessEvents.ShareClicked, "Share", "USD", 0);
        ShareTextMessage(SHARE_SUBJECT, message);
    }

    public void ShareScreenshot(Texture2D texture)
    {
        // Written to a fixed file name in the temporary cache after deleting any earlier file, so
        // each share overwrites the last screenshot.
        byte[] png = texture.EncodeToPNG();
        string cachePath = Application.temporaryCachePath;
        string path = cachePath + "/fastsideofthemoon_share.png";
        Debug.Log("ShareScreenshot " + path);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
        using (FileStream stream = File.Create(path))
        {
            stream.Write(png, 0, png.Length);
            stream.Flush();
        }
        ShareScreenshotFile(SHARE_SUBJECT, string.Format(SHARE_TEXT, ExternalUrl.MAGIC_URL), path);
    }
    
    public void ShareMedal()
    {
        string feed = string.Format(SHARE_TEXT, ExternalUrl.MAGIC_URL);
        Tracking.BusinessEvent(Tracking.BusinessEvents.ShareClicked, "Share", "USD", 0);
        ShareTextMessage(SHARE_SUBJECT, feed);
    }

    private static void ShareTextMessage(string subject, string text)
    {
        // Calls a static method on an Android Java class; the using block releases the Java class
        // reference afterwards.
        using (AndroidJavaClass sharer = new AndroidJavaClass("com.viimagames.utilities.ContentSharer"))
        {
            sharer.CallStatic("shareTextMessage", subject, text);
        }
    }

    private static void ShareScreenshotFile(string subject, string text, string screenshotPath)
    {
        using (AndroidJavaClass sharer = new AndroidJavaClass("com.viimagames.utilities.ContentSharer"))
        {
            sharer.CallStatic("shareScreenshot", subject, text, screenshotPath);
        }
    }
}

/*
 * Holds one lazily created, shared set of six driver-ranking caches, one for each pairing of a
 * global, local or friends scope with an all-time or daily period. It offers one fetch method per
 * cache, and each hands the driver's points and the completion callback straight to its cache.
 * Because the set is shared, the caches keep their state across calls for as long as the process
 * runs.
 */
using UnityEngine;


public class DriverRankingsView
{
	public DriverRankingsCache GlobalAllTime;		
	public DriverRankingsCache GlobalDaily;
	public DriverRankingsCache LocalAllTime;
	public DriverRankingsCache LocalDaily;
	public DriverRankingsCache FriendsAllTime;
	public DriverRankingsCache FriendsDaily;
	
	private static DriverRankingsView s_instance;
	
	/// <summary>
	/// Private so that the caches are built only once, through Instance; each cache is bound to its
	/// filter constant here and is never replaced afterwards.
	/// </summary>
	private DriverRankingsView()
	{
		GlobalAllTime = new DriverRankingsCache(VMessage.FILTER_GLOBAL_ALLTIME);
		GlobalDaily = new DriverRankingsCache(VMessage.FILTER_GLOBAL_DAILY);
		
		LocalAllTime = new DriverRankingsCache(VMessage.FILTER_LOCAL_ALLTIME);
		LocalDaily = new DriverRankingsCache(VMessage.FILTER_LOCAL_DAILY);
		
		FriendsAllTime = new DriverRankingsCache(VMessage.FILTER_FRIENDS_ALLTIME);
		FriendsDaily = new DriverRankingsCache(VMessage.FILTER_FRIENDS_DAILY);
	}
	
	public static DriverRankingsView Instance {
		get {
			// Built on first access, with no locking around this check.
			if (s_instance == null)
				s_instance = new DriverRankingsView();
			return s_instance;
		}
	}
	
	public void FetchGlobalAllTime(float driverPoints, CloudStorage.RequestHandle<DriverRankings>.RequestCompleted<DriverRankings> callback)
	{
		GlobalAllTime.Fetch(driverPoints, callback);
	}
	
	public void FetchGlobalDaily(float driverPoints, CloudStorage.RequestHandle<DriverRankings>.RequestCompleted<DriverRankings> callback)
	{
		GlobalDaily.Fetch(driverPoints, callback);
	}
	
	public void FetchLocalAllTime(float driverPoints, CloudStorage.RequestHandle<DriverRankings>.RequestCompleted<DriverRankings> callback)
	{
		LocalAllTime.Fetch(driverPoints, callback);
	}
	
	public void FetchLocalDaily(float driverPoints, CloudStorage.RequestHandle<DriverRankings>.RequestCompleted<DriverRankings> callback)
	{
		LocalDaily.Fetch(driverPoints, callback);
	}
	
	public void FetchFriendsAllTime(float driverPoints, CloudStorage.RequestHandle<DriverRankings>.RequestCompleted<DriverRankings> callback)
	{
		FriendsAllTime.Fetch(driverPoints, callback);
	}
	
	public void FetchFriendsDaily(float driverPoints, CloudStorage.RequestHandle<DriverRankings>.RequestCompleted<DriverRankings> callback)
	{
		FriendsDaily.Fetch(driverPoints, callback);
	}
}

/*
 * Groups six best-race-time caches behind one lazily created instance, one cache for each pairing
 * of scope (global, local, friends) and period (all time, daily). Each Fetch method passes the
 * race id, the caller's personal best and the completion callback unchanged to the matching cache.
 * Callers pick a leaderboard by method name, and the cache does the requesting.
 */
using UnityEngine;

public class BestRaceTimesView {
    public BestRaceTimesCache GlobalAllTime;
    public BestRaceTimesCache GlobalDaily;
    public BestRaceTimesCache LocalAllTime;
    public BestRaceTimesCache LocalDaily;
    public BestRaceTimesCache FriendsAllTime;
    public BestRaceTimesCache FriendsDaily;

    /// <summary>
    /// Created on the first read of Instance, with no locking; the private constructor means
    /// Instance is the only place an instance is built.
    /// </summary>
    static BestRaceTimesView s_instance;
    private BestRaceTimesView() {
        // Each cache asks the server with its own filter code.
        GlobalAllTime = new BestRaceTimesCache(VMessage.FILTER_GLOBAL_ALLTIME);
        GlobalDaily = new BestRaceTimesCache(VMessage.FILTER_GLOBAL_DAILY);
        LocalAllTime = new BestRaceTimesCache(VMessage.FILTER_LOCAL_ALLTIME);
        LocalDaily = new BestRaceTimesCache(VMessage.FILTER_LOCAL_DAILY);
        FriendsAllTime = new BestRaceTimesCache(VMessage.FILTER_FRIENDS_ALLTIME);
        FriendsDaily = new BestRaceTimesCache(VMessage.FILTER_FRIENDS_DAILY);
    }
    public static BestRaceTimesView Instance {
        get {
            if (s_instance == null) {
                s_instance = new BestRaceTimesView();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Forwards all three arguments to the global all-time cache; the other five Fetch methods
    /// differ only in which cache they call.
    /// </summary>
    public void FetchGlobalAllTime(string raceId, float personalBest, CloudStorage.RequestHandle<BestRaceTimes>.RequestCompleted<BestRaceTimes> callback) {
        GlobalAllTime.Fetch(raceId, personalBest, callback);
    }
    public void FetchGlobalDaily(string raceId, float personalBest, CloudStorage.RequestHandle<BestRaceTimes>.RequestCompleted<BestRaceTimes> callback) {
        GlobalDaily.Fetch(raceId, personalBest, callback);
    }
    public void FetchLocalAllTime(string raceId, float personalBest, CloudStorage.RequestHandle<BestRaceTimes>.RequestCompleted<BestRaceTimes> callback) {
        LocalAllTime.Fetch(raceId, personalBest, callback);
    }
    public void FetchLocalDaily(string raceId, float personalBest, CloudStorage.RequestHandle<BestRaceTimes>.RequestCompleted<BestRaceTimes> callback) {
        LocalDaily.Fetch(raceId, personalBest, callback);
    }
    public void FetchFriendsAllTime(string raceId, float personalBest, CloudStorage.RequestHandle<BestRaceTimes>.RequestCompleted<BestRaceTimes> callback) {
        FriendsAllTime.Fetch(raceId, personalBest, callback);
    }
    public void FetchFriendsDaily(string raceId, float personalBest, CloudStorage.RequestHandle<BestRaceTimes>.RequestCompleted<BestRaceTimes> callback) {
        FriendsDaily.Fetch(raceId, personalBest, callback);
    }

}

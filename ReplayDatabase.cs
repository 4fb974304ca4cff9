/*
 * Keeps one lazily created, shared store of race replays read from the app's internal data folder
 * and forwards online replay requests to CloudStorage. Files matching "*Track*.bytes" are indexed
 * per player and per race, with at most ten replays per race per player, while "Record_*.bytes"
 * files hold one personal-best replay per race. If no indexed replays are found at start-up,
 * bundled resources are written to disk and read again. Storing a race sends it to the cloud and
 * writes it locally only when it beats the stored personal best. Queries answer from the in-memory
 * indexes or pass the caller's callback to a cloud request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniversalIO;

public class ReplayDatabase
{
    /// <summary>
    /// When a player reaches this count for one race, the replay handed back by RemoveFirst is
    /// dropped before the new one is added.
    /// </summary>
    public const int MAX_REPLAYS_PER_RACE_PER_PLAYER = 10;
    /// <summary>
    /// Flat list of every indexed replay, kept in step with the per-player index: an evicted replay
    /// is removed from both.
    /// </summary>
    private List<RaceData> m_offlineRaceData = null;
    /// <summary>
    /// Race id to that race's personal-best replay.
    /// </summary>
    private Dictionary<string, RaceData> m_personalBestsRaceData = null;
    /// <summary>
    /// Player id to that player's replays, grouped by race inside PlayerReplays.
    /// </summary>
    private Dictionary<string, PlayerReplays> m_raceDataPerPlayer = null;
    
    /// <summary>
    /// Created on first access to Instance, which is also when all disk loading happens.
    /// </summary>
    private static ReplayDatabase s_instance = null;
    private ReplayDatabase()
    {
        // The collections must exist before InitOfflineData fills them.
        m_offlineRaceData = new List<RaceData>();
        m_personalBestsRaceData = new Dictionary<string, RaceData>();
        m_raceDataPerPlayer = new Dictionary<string, PlayerReplays>();
        InitOfflineData();
    }

    public static ReplayDatabase Instance
    {
        get 
        {
            if (s_instance == null)
            {
                s_instance = new ReplayDatabase();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Add race data replay to the indexed structure.
    /// </summary>
    /// <returns>The offline replay count for this player, race id combination.</returns>
    /// <param name="rd">RD.</param>
    private int AddOfflineReplay(RaceData rd)
    {
        // The replay joins the flat list before the cap check, so an evicted replay is taken out
        // of it afterwards.
        m_offlineRaceData.Add(rd);
        if (!m_raceDataPerPlayer.ContainsKey(rd.PlayerId))
        {
            PlayerReplays preps = new PlayerReplays();
            preps.AddReplay(rd);
            m_raceDataPerPlayer.Add(rd.PlayerId, preps);
        }
        else if (m_raceDataPerPlayer[rd.PlayerId].GetCount(rd.RaceId) < MAX_REPLAYS_PER_RACE_PER_PLAYER)
        {
            m_raceDataPerPlayer[rd.PlayerId].AddReplay(rd);
        }
        else
        {
            // At the cap, e.g. ten replays for this race: one is removed and the new one added, so
            // the count stays ten.
            var removedReplay = m_raceDataPerPlayer[rd.PlayerId].RemoveFirst(rd.RaceId);
            // RemoveFirst may return null, in which case the flat list is left as it is.
            if (removedReplay != null)
                m_offlineRaceData.Remove(removedReplay);
            m_raceDataPerPlayer[rd.PlayerId].AddReplay(rd);
        }
        return m_raceDataPerPlayer[rd.PlayerId].GetCount(rd.RaceId);
    }
    
    private void InitOfflineData()
    {
        LoadLocalReplays();
        LoadPersonalBests();
        Debug.Log("Init race db with offline replays: " + m_offlineRaceData.Count);
        
        // Seeding only runs when no indexed replays were loaded. Each asset is written as its name
        // plus ".bytes", so it is indexed on reload only if that name contains "Track".
        if (m_offlineRaceData.Count == 0)
        {
            TextAsset[] replays = Resources.LoadAll<TextAsset>("PreInstalledData/Replays");
            foreach (TextAsset ta in replays)
            {
                ObjectReadWriter.WriteObject(ta.bytes, StorageLocator.InternalDataPath() + "/" + ta.name + ".bytes");
            }
            LoadLocalReplays();
        }
    }

    private void LoadLocalReplays()
    {
        DirectoryInfo di = new DirectoryInfo(StorageLocator.InternalDataPath());
        FileInfo[] filesInternal = di.GetFiles("*Track*.bytes");
        foreach (FileInfo fi in filesInternal)
        {
            // Files that read back as null are skipped.
            RaceData replayData = ObjectReadWriter.ReadFile<RaceData>(StorageLocator.InternalDataPath() + "/" + fi.Name);
            if (replayData != null)
            {
                AddOfflineReplay(replayData);
            }
        }
    }

    private void LoadPersonalBests()
    {
        DirectoryInfo di = new DirectoryInfo(StorageLocator.InternalDataPath());
        FileInfo[] filesInternal = di.GetFiles("Record_*.bytes");
        foreach (FileInfo fi in filesInternal)
        {
            RaceData replayData = ObjectReadWriter.ReadFile<RaceData>(StorageLocator.InternalDataPath() + "/" + fi.Name);
            if (replayData != null)
            {
                // The first file read for a race id wins, and later files for the same race are
                // deleted from disk.
                if (m_personalBestsRaceData.ContainsKey(replayData.RaceId))
                {
                    Debug.Log("Deleting duplicate personal best local replay for race " + replayData.RaceId);
                    ObjectReadWriter.DeleteFile(StorageLocator.InternalDataPath() + "/" + fi.Name);
                }
                else
                {
                    m_personalBestsRaceData.Add(replayData.RaceId, replayData);
                }
            }
        }
        Debug.Log("Personal best replays: " + m_personalBestsRaceData.Keys.Count);
    }
    
    /// <summary>
    /// Without capture data the callback runs at once with an empty list and nothing is stored.
    /// Otherwise the callback waits for the cloud request, and the local save happens without
    /// waiting for it.
    /// </summary>
    public void StoreTournamentRace(RaceData rd, CloudStorage.RequestHandle<List<string>>.RequestCompleted<List<string>> callback)
    {
        if (rd.CaptureData == null)
        {
            Debug.LogWarning("Capture data missing. Don't send to server.");
            callback(new List<string>());
            return;
        }
        
        var request = CloudStorage.StoreRaceData(rd);            
        request.OnRequestComplete += callback;
        SaveOfflineRace(rd);
    }

    /// <summary>
    /// Same as StoreTournamentRace but without a callback on the cloud request.
    /// </summary>
    public void StoreRace(RaceData rd)
    {
        if (rd.CaptureData == null)
        {
            Debug.LogWarning("Capture data missing. Don't send to server.");
            return;
        }

        CloudStorage.StoreRaceData(rd);
        SaveOfflineRace(rd);
    }

    /// <summary>
    /// The lower RaceTime is better. With a stored best of 62.5, a new time of 60.1 replaces it and
    /// is written, while 62.5 or more is ignored. An unseen race id is always added and written.
    /// The per-player index is not changed here.
    /// </summary>
    public void SaveOfflineRace(RaceData rd)
    {
        bool storeRaceData = true;
        if (m_personalBestsRaceData.ContainsKey(rd.RaceId))
        {
            if (m_personalBestsRaceData[rd.RaceId].RaceTime <= rd.RaceTime)
            {
                storeRaceData = false;
            }
            else
            {
                m_personalBestsRaceData[rd.RaceId] = rd;
            }
        }
        else
        {
            m_personalBestsRaceData.Add(rd.RaceId, rd);    
        }
        
        if (storeRaceData)
        {
            // One file per race id, overwritten by each new best.
            string filename = StorageLocator.InternalDataPath() + "/Record_" + rd.RaceId + ".bytes";
            ObjectReadWriter.SerializeObject(rd, filename);
        }
    }

    /// <summary>
    /// Returns null for an unknown player, otherwise whatever GetRandom picks for that race.
    /// </summary>
    public RaceData GetGhost(string raceId, string playerId)
    {
        if (!m_raceDataPerPlayer.ContainsKey(playerId))
        {
            return null;
        }

        return m_raceDataPerPlayer[playerId].GetRandom(raceId);
    }

    public float GetAllTimeBest(string raceId)
    {
        // Any real time stays below this sentinel. If no player has a replay for the race, the
        // value stays above 99999 and -1 is returned.
        float allTimeBest = 9999999f;
        foreach (KeyValuePair<string, PlayerReplays> kvp in m_raceDataPerPlayer)
        {
            RaceData rd = kvp.Value.GetBest(raceId);
            if (rd != null && rd.RaceTime < allTimeBest)
                allTimeBest = rd.RaceTime;
        }

        if (allTimeBest > 99999f)
        {
            allTimeBest = -1f;
        }

        return allTimeBest;
    }

    /// <summary>
    /// Takes one best replay per player and sorts them fastest first.
    /// </summary>
    public List<RaceData> GetBestRaceDataWithId(string raceId)
    {
        List<RaceData> raceDataList = new List<RaceData>();
        foreach (KeyValuePair<string, PlayerReplays> kvp in m_raceDataPerPlayer)
        {
            RaceData rd = kvp.Value.GetBest(raceId);
            if (rd != null)
                raceDataList.Add(rd);
        }

        raceDataList.Sort((x, y) =>  
            {
                if (x.RaceTime < y.RaceTime) return -1;
                if (x.RaceTime > y.RaceTime) return 1;
                return 0;
            }
        );
        
        return raceDataList;
    }
    
    void RaceDataReady(List<RaceData> raceData)
    {
        Debug.Log("Race data asynchronously from server.");
    }

    public void GetRaceDataWithIdList(List<string> raceDataIds, CloudStorage.RequestHandle<List<RaceData>>.RequestCompleted<List<RaceData>> callback, int maxCount = -1)
    {
        // The request result reaches the caller only through the callback.
        var cloudRequest = CloudStorage.LoadRaceDataWithIds(raceDataIds, null);
        cloudRequest.OnRequestComplete += callback;
    }

    public void GetRaceDataWithId(string raceId, string excludePlayer, float skillRating, CloudStorage.RequestHandle<List<RaceData>>.RequestCompleted<List<RaceData>> callback, int maxCount = -1)
    {
        // Matching by skill rating is left to CloudStorage.
        var cloudRequest = CloudStorage.LoadRaceData(raceId, skillRating, 0);
        cloudRequest.OnRequestComplete += callback;
    }

    public void GetReferenceRaces(string raceId, float skillRating, CloudStorage.RequestHandle<List<RaceData>>.RequestCompleted<List<RaceData>> callback, int maxCount = -1)
    {
        var cloudRequest = CloudStorage.LoadReferenceRaces(raceId, skillRating);
        cloudRequest.OnRequestComplete += callback;        
    }

    /// <summary>
    /// Fetches up to maxCount challenge replays, 19 unless given.
    /// </summary>
    public void GetDailyChallengeRaces(string raceId, CloudStorage.RequestHandle<List<RaceData>>.RequestCompleted<List<RaceData>> callback, uint maxCount = 19)
    {
        var cloudRequest = CloudStorage.LoadChallengeRaces(raceId, maxCount);
        cloudRequest.OnRequestComplete += callback;
    }

    /// <summary>
    /// Gives an empty list or one replay, so callers can treat it like the other list queries.
    /// </summary>
    public List<RaceData> GetOfflinePersonalBest(string raceId)
    {
        List<RaceData> result = new List<RaceData>();
        if (m_personalBestsRaceData.ContainsKey(raceId))
        {
            result.Add(m_personalBestsRaceData[raceId]);
        }

        return result;
    }

    /// <summary>
    /// Takes one random replay per player, skipping excludePlayer. A maxCount of zero or less means
    /// no limit. Otherwise the scan stops once that many have been collected.
    /// </summary>
    public List<RaceData> GetOfflineRaceDataWithId(string raceId, string excludePlayer, int maxCount = -1)
    {
        List<RaceData> result = new List<RaceData>();
        foreach (KeyValuePair<string, PlayerReplays> kvp in m_raceDataPerPlayer)
        {
            if (kvp.Key == excludePlayer)
                continue;

            RaceData rd = kvp.Value.GetRandom(raceId);
            if (rd != null)
            {
                result.Add(rd);
            }

            if (maxCount > 0 && result.Count >= maxCount)
                break;
        }

        return result;
    }
    
    /// <summary>
    /// Scans the flat list in insertion order, so one player can add many replays of the race.
    /// </summary>
    public List<RaceData> HackGetOfflineRaceData(string raceId, string excludePlayer, int maxCount = -1)
    {
        List<RaceData> result = new List<RaceData>();
        foreach (RaceData rd in m_offlineRaceData)
        {
            if (rd.RaceId == raceId && rd.PlayerId != excludePlayer)
            {
                result.Add(rd);
            }

            if (maxCount > 0 && result.Count >= maxCount)
                break;
            
        }
        return result;
    }

    /// <summary>
    /// Matches on TrackId rather than RaceId, so replays of different races on one track are all
    /// included.
    /// </summary>
    public List<RaceData> GetOfflineRaceData(string trackId, string excludePlayer, int maxCount = -1)
    {
        List<RaceData> result = new List<RaceData>();
        foreach (RaceData rd in m_offlineRaceData)
        {
            if (rd.TrackId == trackId && rd.PlayerId != excludePlayer)
            {
                result.Add(rd);
            }

            if (maxCount > 0 && result.Count >= maxCount)
                break;
        }
        return result;
    }

    /// <summary>
    /// includePlayer always comes first. Another player is added only if they have a replay for
    /// every race id in tp.RaceIds. For races {a,b,c}, a player with a and c stops counting at b,
    /// has raceCount 1 and is left out. An empty race list lets every player in.
    /// </summary>
    public List<string> GetParticipantsHack(TournamentParameters tp, string includePlayer)
    {
        List<string> result = new List<string>();
        result.Add(includePlayer);
        foreach (KeyValuePair<string, PlayerReplays> kvp in m_raceDataPerPlayer)
        {
            if (kvp.Key == includePlayer)
                continue;

            int raceCount = 0;
            foreach (string rid in tp.RaceIds)
            {
                if (kvp.Value.GetCount(rid) > 0)
                {
                    raceCount++;
                }
                else
                {
                    break;
                }
            }

            if (raceCount == tp.RaceIds.Count)
            {
                result.Add(kvp.Key);
            }
        }
        
        return result;
    }
}

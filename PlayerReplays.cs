/*
 * Keeps replays grouped by race id, each group a list in the order added. AddReplay creates the
 * list the first time an id is seen. RemoveFirst takes the oldest entry out, while GetRandom,
 * GetBest and GetCount only read. Every lookup returns null or 0 for an unknown id or an empty
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerReplays
{
    public Dictionary<string, List<RaceData>> Replays;

    public PlayerReplays()
    {
        Replays = new Dictionary<string, List<RaceData>>();
    }

    /// <summary>
    /// Takes out the earliest added replay for the id. The emptied list stays in the dictionary,
    /// and GetCount then reports 0 for it.
    /// </summary>
    public RaceData RemoveFirst(string raceId)
    {
        RaceData result = null;

        if (Replays.ContainsKey(raceId) && Replays[raceId].Count > 0)
        {
            result = Replays[raceId][0];

            Replays[raceId].RemoveAt(0);
        }

        return result;
    }

    public void AddReplay(RaceData r)
    {
        if (!Replays.ContainsKey(r.RaceId))
        {
            Replays.Add(r.RaceId, new List<RaceData>());
        }

        Replays[r.RaceId].Add(r);
    }

    public RaceData GetRandom(string raceId)
    {
        //Return random replay
        if (Replays.ContainsKey(raceId) && Replays[raceId].Count > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so the index falls in
            // 0..Count-1.
            return Replays[raceId][Random.Range(0, Replays[raceId].Count)];
        }

        return null;
    }

    public RaceData GetBest(string raceId)
    {
        RaceData result = null;

        if (Replays.ContainsKey(raceId) && Replays[raceId].Count > 0)
        {
            //Return the best one
            result = Replays[raceId][0];

            foreach (RaceData r in Replays[raceId])
            {
                // Strict less-than keeps the earliest added replay when RaceTime ties.
                if (r.RaceTime < result.RaceTime)
                {
                    result = r;
                }
            }
        }

        return result;
    }

    public int GetCount(string raceId)
    {
        if (Replays.ContainsKey(raceId))
        {
            return Replays[raceId].Count;
        }

        return 0;
    }

}

/*
 * Holds one race's outcome. The position, checkpoint and gap fields are filled by the tracker,
 * alongside the rating change, XP, credits and race flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceResultsSnapshot {

    //Summary
    public float Time;
    public int LatestPosition;

    public int AtCheckpoint;

    public float GapToLeader;
    public int LapsDown;

    public float PreviousBest;
    public float RatingDelta;

    public Dictionary<string, int> CareerXPEarned;
    public int TotalCareerXP;
    public int TotalCredits;
    public bool LevelUpAchieved;

    public bool IsOfficial;
    public bool IsDailyChallenge;

    public int RetryCount; //on this track
    public float DriverPoints;
    public int TotalDriversPlayerIncluded;

    public RaceResultsSnapshot()
    {
        CareerXPEarned = new Dictionary<string, int>();
        // A race counts as official unless the flag is cleared.
        IsOfficial = true;
    }

    public string GetGapString()
    {
        // A nonzero lap gap takes precedence over the time gap, matching the tracker's
        // notifications.
        if (LapsDown != 0)
        {
            return TimeFormatter.FormatDeltaLaps(LapsDown);
        }
        else
        {
            return TimeFormatter.FormatDeltaTime(GapToLeader);
        }
    }

    /// <summary>
    /// Clears only the per-race progress fields. The XP entries, totals, ratings, retry count and
    /// official and daily flags survive a Reset.
    /// </summary>
    public void Reset()
    {
        Time = 0;
        LatestPosition = 1;
        AtCheckpoint = 0;
        GapToLeader = 0;
        LapsDown = 0;
        LevelUpAchieved = false;
        DriverPoints = 0;
        TotalDriversPlayerIncluded = 0;
    }

    public void AddXp(string reason, int amount)
    {
        if (CareerXPEarned.ContainsKey(reason))
        {
            CareerXPEarned[reason] += amount;
        }
        else
        {
            CareerXPEarned.Add(reason, amount);
        }

        // A repeated reason adds to its entry, and the total grows in either case.
        TotalCareerXP += amount;
    }

    public bool IsNewPersonalBest()
    {
        // A lower time wins and an equal time does not. A PreviousBest of 0 never counts any
        // non-negative time as a new best.
        return this.PreviousBest > this.Time;
    }
}

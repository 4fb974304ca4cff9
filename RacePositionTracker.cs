/*
 * Tracks the player's position and gap to the leader against recorded ghost runs, recomputing on
 * the checkpoint, lap and start events of the RaceController passed in. All handlers write into
 * one shared snapshot, whose checkpoint count and time drive the position, time gap and lap gap.
 * Listeners are then told through the three delegates. Other methods give a live ordering between
 * checkpoints by distance to the next checkpoint, plus final and aborted results. A ghost's
 * progress at any moment is read from its stored checkpoint times through CheckpointAt.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RacePositionTracker
{
    public delegate void OnPositionChanged(int newPosition);
    public OnPositionChanged PositionChanged;

    public delegate void OnGapChangedSeconds(float gapInSeconds);
    public OnGapChangedSeconds GapChangedSeconds;

    public delegate void OnGapChangedLaps(int gapInLaps);
    public OnGapChangedLaps GapChangedLaps;

    /// <summary>
    /// One snapshot is reused for the whole race and returned by reference, so callers holding it
    /// see later updates.
    /// </summary>
    RaceResultsSnapshot m_resultAtCheckpoint;

    public RacePositionTracker(RaceController rc)
    {
        rc.CheckpointTriggered += new RaceController.OnCheckpointTriggered(CheckpointTriggered);
        rc.CurrentLapChanged += new RaceController.OnCurrentLapChanged(LapChanged);
        rc.RaceStarted += new RaceController.OnRaceStarted(RaceStarted);

        m_resultAtCheckpoint = new RaceResultsSnapshot();
    }

    public int Position { get { return m_resultAtCheckpoint.LatestPosition; } }

    void RaceStarted()
    {
        m_resultAtCheckpoint.Reset();
    }

    void LapChanged( int currentLap )
    {
        // Uses the player's last recorded checkpoint time, so at least one time must be recorded.
        m_resultAtCheckpoint.AtCheckpoint = GameController.RaceController.CurrentRace.CheckpointTimes.Count;
        m_resultAtCheckpoint.Time = GameController.RaceController.CurrentRace.CheckpointTimes[m_resultAtCheckpoint.AtCheckpoint - 1];

        UpdatePositionAndGapAtCheckpoint(m_resultAtCheckpoint);
    }
    
    void CheckpointTriggered(float triggerTime, int completedCheckpoints)
    {
        m_resultAtCheckpoint.AtCheckpoint = completedCheckpoints;
        m_resultAtCheckpoint.Time = triggerTime;

        UpdatePositionAndGapAtCheckpoint(m_resultAtCheckpoint);
    }

    /// <summary>
    /// Recomputes at the player's last checkpoint time and returns the shared snapshot, not a copy.
    /// </summary>
    public RaceResultsSnapshot GetRaceFinishedPositionAndGap()
    {
        m_resultAtCheckpoint.AtCheckpoint = GameController.RaceController.CurrentRace.CheckpointTimes.Count;
        m_resultAtCheckpoint.Time = GameController.RaceController.CurrentRace.CheckpointTimes[m_resultAtCheckpoint.AtCheckpoint - 1];

        UpdatePositionAndGapAtCheckpoint(m_resultAtCheckpoint);

        return m_resultAtCheckpoint;
    }

    /// <summary>
    /// Ranks by checkpoint count, then by the time at the last checkpoint. Example: with the player
    /// at 6 checkpoints, ghosts at 7, at 6 with an earlier time, and at 5 give position 3. The gap
    /// in seconds is left as it was.
    /// </summary>
    public RaceResultsSnapshot GetRaceAbortedPositionAndGap()
    {
        RaceData playerData = GameController.RaceController.CurrentRace;

        m_resultAtCheckpoint.AtCheckpoint = playerData.CheckpointTimes.Count;
        m_resultAtCheckpoint.LatestPosition = 1;

        foreach (RaceData ghost in GameController.RaceController.RaceGhostCars)
        {
            if( ghost.CheckpointTimes.Count > m_resultAtCheckpoint.AtCheckpoint )
            {
                m_resultAtCheckpoint.LatestPosition++;
            }
            else if( m_resultAtCheckpoint.AtCheckpoint > 0 && ghost.CheckpointTimes.Count == m_resultAtCheckpoint.AtCheckpoint && ghost.CheckpointTimes[ghost.CheckpointTimes.Count-1] < playerData.CheckpointTimes[m_resultAtCheckpoint.AtCheckpoint - 1] )
            {
                m_resultAtCheckpoint.LatestPosition++;
            }
        }

        // The laps not completed: MaxLapCount minus completed checkpoints divided by checkpoints per lap.
        m_resultAtCheckpoint.LapsDown = playerData.MaxLapCount - (m_resultAtCheckpoint.AtCheckpoint / GameController.RaceController.Track.CheckpointsPerLap());

        return m_resultAtCheckpoint;
    }

    /// <summary>
    /// Position, time gap and lap gap all come from the snapshot's AtCheckpoint and Time.
    /// </summary>
    void UpdatePositionAndGapAtCheckpoint( RaceResultsSnapshot snapshot )
    {
        m_resultAtCheckpoint.LatestPosition = GetPositionAtCheckpoint(snapshot);
        m_resultAtCheckpoint.GapToLeader = GetGapAtCheckpoint(snapshot);
        m_resultAtCheckpoint.LapsDown = CountGapInLaps(snapshot);

        if (PositionChanged != null)
        {
            PositionChanged(m_resultAtCheckpoint.LatestPosition);
        }

        // The lap listener is used only when the lap gap is nonzero and a listener is set.
        // Otherwise the seconds listener gets the time gap.
        if (m_resultAtCheckpoint.LapsDown != 0 && GapChangedLaps != null)
        {
            GapChangedLaps(m_resultAtCheckpoint.LapsDown);
        }
        else if (GapChangedSeconds != null)
        {
            GapChangedSeconds(m_resultAtCheckpoint.GapToLeader);
        }
    }

    //only when between checkpoints
    public int PositionBetweenCheckpoints( float triggerTime )
    {
        RaceController rc = GameController.RaceController;

        if( rc.IsWarmup )
        {
            return 1;
        }

        //determined by vehicle distance to the checkpoint that it's going towards
        Transform nextCheckpoint = GameController.RaceController.Track.GetCheckpointPosition(m_resultAtCheckpoint.AtCheckpoint +1);
        // Squared distances are compared directly, which orders the cars the same as true
        // distances.
        float playerDistanceSqr = DistanceSqrToCheckpoint(rc.PlayerVehicle.transform, nextCheckpoint);

        //Check who's better
        GhostDistribution ghostSplit = new GhostDistribution(rc.RaceGhostCars, m_resultAtCheckpoint.AtCheckpoint, triggerTime);

        // Ghosts past the player's checkpoint count as ahead outright. Ghosts at the same
        // checkpoint are ahead only if nearer the next one. Example: 2 ghosts in Better and 1
        // nearer ghost in Same give 4.
        int result = ghostSplit.Better.Count + 1;

        //then sort and compare only to those that are between or nearby
        foreach( var nearby in ghostSplit.Same )
        {
            Transform car = rc.GhostPlayer.GetCar(nearby).transform;
            float nearbyDistanceSqr = DistanceSqrToCheckpoint(car, nextCheckpoint);

            if( nearbyDistanceSqr < playerDistanceSqr )
            {
                result++;
            }
        }

        return result;
    }

    public List<RaceData> GetRaceStatusNow()
    {
        List<RaceData> result = new List<RaceData>();
        List< CarPositionScore> unsortedList = new List<CarPositionScore>();

        RaceController rc = GameController.RaceController;

        if( rc.IsWarmup )
        {
            return result;  //empty
        }

        foreach( RaceData ghost in rc.RaceGhostCars )
        {
            unsortedList.Add( GhostPositionScoreNow(ghost) );
        }

        unsortedList.Add(PlayerPositionScoreNow());

        // Sorts by descending score so the car furthest along comes first. List.Sort is not
        // stable, so cars with equal scores may swap.
        unsortedList.Sort(delegate(CarPositionScore x, CarPositionScore y)
        {
            if (x.Score < y.Score) return 1;
            if (x.Score > y.Score) return -1;
            return 0;
        });

        foreach( CarPositionScore carPosition in unsortedList )
        {
            result.Add(carPosition.Car);
        }

        return result;
    }

    class CarPositionScore
    {
        public float Score;
        public RaceData Car;
    }

    CarPositionScore GhostPositionScoreNow(RaceData ghost)
    {
        // CheckpointAt gives the checkpoints passed at the clock's time. Adding one gives the
        // checkpoint being driven towards.
        int checkpointNow = CheckpointAt(ghost, GameController.RaceController.RaceClock.CurrentTime) + 1;
        Transform car = GameController.RaceController.GhostPlayer.GetCar(ghost).transform;

        //determined by vehicle distance to the checkpoint that it's going towards
        CarPositionScore result;
        // Beyond the final checkpoint (laps times checkpoints per lap) the ghost has finished, and
        // it is ranked by race time instead of distance.
        if( checkpointNow <= GameController.RaceController.CurrentRace.MaxLapCount * GameController.RaceController.Track.CheckpointsPerLap())
        {
            result = CalculatePositionScore(car, checkpointNow);
        }
        else
        {
            result = CalculateFinishingScore(ghost);
        }

        result.Car = ghost;

        return result;
    }

    class GhostDistribution
    {
        public List<RaceData> Worse; //before our time AND CP
        public List<RaceData> Same; //before our CP but we are ahead of time
        public List<RaceData> Better; //after our CP

        public GhostDistribution( List<RaceData> ghosts, int refCheckpoint, float time )
        {
            Worse = new List<RaceData>();
            Same = new List<RaceData>();
            Better = new List<RaceData>();

            Distribute(ghosts, refCheckpoint, time);
        }

        void Distribute(List<RaceData> ghosts, int refCheckpoint, float time)
        {
            //Find out where the car is at "copytime" comparing the checkpoints at that time
            foreach (RaceData ghost in GameController.RaceController.RaceGhostCars)
            {
                int ghostCheckpoint = CheckpointAt(ghost, time);

                if( ghostCheckpoint < refCheckpoint )
                {
                    Worse.Add(ghost);
                }
                else if( ghostCheckpoint == refCheckpoint )
                {
                    Same.Add(ghost);
                }
                else
                {
                    Better.Add(ghost);
                }
            }
        }
    }

    CarPositionScore PlayerPositionScoreNow()
    {
        int checkpointNow = GameController.RaceController.CurrentCheckpoint +1;

        Transform car = GameController.RaceController.PlayerVehicle.transform;
        CarPositionScore result = CalculatePositionScore(car, checkpointNow);
        result.Car = GameController.RaceController.CurrentRace;

        return result;
    }


    CarPositionScore CalculateFinishingScore(RaceData ghost)
    {
        CarPositionScore result = new CarPositionScore();

        // Faster finishers score higher, and a 90 s finish gives 4910000. This beats any racing
        // score while 1000 times the race time is under 3000000 minus 10000 per checkpoint.
        result.Score = 5000000 - (ghost.RaceTime * 1000);  // 5000000

        return result;
    }

    CarPositionScore CalculatePositionScore(Transform car, int nextCheckpoint)
    {
        CarPositionScore result = new CarPositionScore();

        //determined by vehicle distance to the checkpoint that it's going towards
        Transform checkpointPosition = GameController.RaceController.Track.GetCheckpointPosition(nextCheckpoint);

        // Each checkpoint reached adds 10000, less the distance to the next one, so being one
        // checkpoint further wins unless that car is over 10000 units away. Example: checkpoint 3
        // at 40 units gives 2029960.
        result.Score = 2000000 + ( 10000 * nextCheckpoint ); //2000000 is to avoid that last and first checkpoint is counted equal
        result.Score -= Mathf.Sqrt( DistanceSqrToCheckpoint(car, checkpointPosition));

        return result;
    }

	/// <summary>
	/// Starts at 1 and adds one for each ghost that reached the same checkpoint earlier.
	/// </summary>
	int GetPositionAtCheckpoint( RaceResultsSnapshot snapshot ) {
        //List all ghost and see if they are ahead
        int position = 1;

        foreach( RaceData ghost in GameController.RaceController.RaceGhostCars )
        {
            if( IsGhostLeadingAt(ghost, snapshot) )
            {
                position++;
            }
        }

        return position;
    }

    bool IsGhostLeadingAt( RaceData ghost, RaceResultsSnapshot snapshot )
    {
        // A tie in time goes to the player. AtCheckpoint must be at least 1 for the index.
        return ghost.CheckpointTimes.Count >= snapshot.AtCheckpoint && ghost.CheckpointTimes[snapshot.AtCheckpoint - 1] < snapshot.Time;
    }

    float GetGapAtCheckpoint( RaceResultsSnapshot snapshot ) {

        // Starting minimum, replaced by any earlier ghost time at this checkpoint. Example: ghosts
        // at 31.2 and 30.5 with the player at 32.0 give 1.5. If the player leads, the gap comes
        // out negative.
        float smallestLeaderTimeDiff = 999999;
        float timeDiff = 0;

        if( GameController.RaceController.RaceGhostCars.Count == 0 )
        {
            return 0;
        }

        foreach( RaceData ghost in GameController.RaceController.RaceGhostCars )
        {
            if( IsBetterCheckpointTime( ghost, snapshot.AtCheckpoint, smallestLeaderTimeDiff) )
            {
                smallestLeaderTimeDiff = ghost.CheckpointTimes[snapshot.AtCheckpoint - 1];
            }
        }

        timeDiff = snapshot.Time - smallestLeaderTimeDiff;

        return timeDiff;
    }

    int CountGapInLaps( RaceResultsSnapshot snapshot )
    {
        RaceController rc = GameController.RaceController;

        if (rc.RaceGhostCars.Count == 0)
        {
            return 0;
        }

        int highestCheckpoint = 0;

        foreach( RaceData ghost in rc.RaceGhostCars )
        {
            // Measures each ghost's progress at the player's snapshot time, not at the same
            // checkpoint.
            int checkpoint = CheckpointAt(ghost, snapshot.Time);

            if( checkpoint > highestCheckpoint )
            {
                highestCheckpoint = checkpoint;
            }
        }


        // Integer division counts whole laps only. With 10 checkpoints per lap, a leader at 25 and
        // the player at 12 give 1.
        return ( highestCheckpoint - snapshot.AtCheckpoint ) / rc.Track.CheckpointsPerLap();
    }

    bool IsBetterCheckpointTime( RaceData ghost, int completedCheckpoints, float compareTo )
    {
        return ghost.CheckpointTimes.Count >= completedCheckpoints && ghost.CheckpointTimes[completedCheckpoints - 1] < compareTo;
    }

    /// <summary>
    /// Counts checkpoint times at or before the time given, assuming the times ascend. Example: for
    /// times 10, 20, 30, a time of 20 or 25 returns 2, and a time of 5 returns 0.
    /// </summary>
    public static int CheckpointAt( RaceData ghost, float time )
    {
        if (ghost.CheckpointTimes.Count == 0 || time < ghost.CheckpointTimes[0])
        {
            return 0;
        }

        for (int i = 0; i < ghost.CheckpointTimes.Count; i++)
        {
            if (ghost.CheckpointTimes[i] > time)
            {
                return i;
            }
        }

        return ghost.CheckpointTimes.Count;
    }

    float DistanceSqrToCheckpoint( Transform vehicle, Transform checkpoint )
    {
        return ( checkpoint.position - vehicle.position ).sqrMagnitude;
    }
}

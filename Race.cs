/*
 * Holds a race's lap count, position and completed laps. Each Lap carries its own time and
 * checkpoint splits, and the race total is summed from the laps on every read.
 */
using System.Collections.Generic;

public class Race
{
    public int LapCount;
    public int Position;
    public List<Lap> Laps;

    public string RaceId;


    public Race( int laps )
    {
        Laps = new List<Lap>();
        LapCount = laps;
    }

    /// <summary>
    /// Laps holds finished laps only, so with two stored this returns 3.
    /// </summary>
    public int CurrentLap { get { return Laps.Count + 1; } }

    public float RaceTime
    {
        get
        {
            float timer = 0;
            foreach (Lap l in Laps)
            {
                timer += l.Time;
            }
            return timer;
        }
    }
}


public class Lap
{
    public float Time;
    public int CheckpointsPassed;
    public List<float> CheckpointTimes = new List<float>();
}

/*
 * Updates a player rating Elo-style from the race result against a field of ghost replays, each
 * carrying its recorded rating.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaceMonitor {

	public RaceMonitor () {
    }

    public float CalculateRating(float inputRating, int position, List<RaceData> ghosts)
    {
        float startRating = inputRating;
        float sumExpected = 0;
        // Counts opponents beaten: the ghosts minus those ahead. With 5 ghosts and position 2 this
        // is 4.
        float totalOpponents = ghosts.Count - (position - 1);
        int k = 24;
        float result = 0;

        //Expected outcome of race
        for( int i = 0; i < ghosts.Count; i++ )
        {
            float opponentRating = ghosts[i].PlayerRating;

            //Algo for calculating expected outcome
            sumExpected += 1.0f / (1 + Mathf.Pow(10, (opponentRating - startRating) / 1000.0f));
        }

        // Equal ratings expect 0.5 per opponent, so beating 4 of 5 equal ghosts adds 24 * (4 -
        // 2.5) = 36. The result is clamped to zero or above.
        result = startRating + k * (totalOpponents - sumExpected);

        return Mathf.Clamp(result, 0, float.MaxValue);
    }
}

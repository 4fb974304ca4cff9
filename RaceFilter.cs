/*
 * Decides whether a race passes a set of tests, each keyed by FilterTest and holding one integer
 * setting. SetTest and RemoveTest add, replace or drop tests in Checks, and CheckMatching runs
 * every stored test on a candidate and stops at the first one that rejects it. With no tests
 * stored, every race matches.
 */
using System.Collections.Generic;

public class RaceFilter
{
    public enum FilterTest
    {
        DirectionNormalReverse,
        TrackTypeRoadOval,
        TrackLengthShortLong,
        LapCountSingleMulti,
        TrackDifficultyEasyHard,
        XPLevel,
        MaxRaceDuration
    };

    /// <summary>
    /// One integer per enabled test, read differently by each test: a level ceiling, a 0/1 choice,
    /// a length category, a rounded difficulty or a duration limit.
    /// </summary>
    public Dictionary<FilterTest, int> Checks;
    public List<RaceParameters> ExcludeRaces;
    public List<string> ExcludeTracks;

    public RaceFilter()
    {
        Checks = new Dictionary<FilterTest, int>();

        ExcludeRaces = new List<RaceParameters>();
        ExcludeTracks = new List<string>();
    }

    /// <summary>
    /// Overwrites an existing value, so each test holds at most one setting.
    /// </summary>
    public void SetTest( FilterTest test, int value )
    {
        if( Checks.ContainsKey(test) )
        {
            Checks[test] = value;
        }
        else
        {
            Checks.Add( test, value );
        }
    }

    /// <summary>
    /// Removing a test that is not set does nothing.
    /// </summary>
    public void RemoveTest( FilterTest test )
    {
        if ( Checks.ContainsKey(test) )
        {
            Checks.Remove( test );
        }
    }

    /// <summary>
    /// Tests combine with AND, so the dictionary's enumeration order does not change the result.
    /// </summary>
    public bool CheckMatching( RaceParameters candidate )
    {
        foreach( KeyValuePair<FilterTest, int> test in Checks )
        {
            switch( test.Key )
            {
            case FilterTest.XPLevel:
                if( !XPLevelTest( candidate ) )
                    return false;
                break;

            case FilterTest.DirectionNormalReverse:
                if( !DirectionTest( candidate ) )
                    return false;
                break;

            case FilterTest.TrackTypeRoadOval:
                if( !TrackTypeTest( candidate ) )
                    return false;
                break;

            case FilterTest.TrackLengthShortLong:
                if( !TrackLengthTest( candidate ) )
                    return false;
                break;

            case FilterTest.LapCountSingleMulti:
                if( !LapCountTest (candidate) )
                    return false;
                break;

            case FilterTest.TrackDifficultyEasyHard:
                if( !TrackDifficultyTest (candidate) )
                    return false;
                break;

            case FilterTest.MaxRaceDuration:
                if ( !MaxRaceDurationTest(candidate) )
                    return false;
                break;
            }
        }

        return true;
    }

    /// <summary>
    /// Each helper also passes when its key is missing, so calling one for an unset test never
    /// rejects a race.
    /// </summary>
    private bool XPLevelTest( RaceParameters candidate )
    {
        if( !Checks.ContainsKey(FilterTest.XPLevel) )
            return true;

        // With 5 stored, races needing levels up to 5 pass and a race needing 6 fails.
        return candidate.RequiredXPLevel <= Checks[FilterTest.XPLevel];
    }

    private bool DirectionTest( RaceParameters candidate )
    {
        if( !Checks.ContainsKey(FilterTest.DirectionNormalReverse) )
            return true;

        // 1 asks for reverse races and 0 for normal ones; any other value rejects every race.
        return (candidate.IsReverse && Checks[FilterTest.DirectionNormalReverse]==1) ||
            (!candidate.IsReverse && Checks[FilterTest.DirectionNormalReverse]==0);
    }

    private bool TrackTypeTest( RaceParameters candidate )
    {
        if( !Checks.ContainsKey(FilterTest.TrackTypeRoadOval) )
            return true;

        return candidate.RaceTypeRoadOval == Checks[FilterTest.TrackTypeRoadOval];
    }

    private bool TrackLengthTest( RaceParameters candidate )
    {
        if( !Checks.ContainsKey(FilterTest.TrackLengthShortLong) )
            return true;

        // Estimated time per lap
        float timePerLap = candidate.RaceTimeEstimate / candidate.LapCount;

        // From time per lap to the right filter
        int category = (int)timePerLap / 21;
        // The cast applies to timePerLap before the division by 21, so this is integer division:
        // an estimate of 150 over 3 laps gives 50 and then category 2, any value of 63 or more
        // ends up as 3, and the clamp keeps negatives at 0.
        category = UnityEngine.Mathf.Clamp( category, 0, 3 );

        return category == Checks[FilterTest.TrackLengthShortLong];
    }


    private bool LapCountTest( RaceParameters candidate )
    {
        if( !Checks.ContainsKey(FilterTest.LapCountSingleMulti) )
            return true;

        // 0 selects single-lap races and 1 multi-lap races; a lap count below 1 matches neither.
        return (candidate.LapCount == 1 && Checks[FilterTest.LapCountSingleMulti]==0) ||
            (candidate.LapCount > 1 && Checks[FilterTest.LapCountSingleMulti]==1);
    }

    private bool TrackDifficultyTest( RaceParameters candidate )
    {
        if( !Checks.ContainsKey(FilterTest.TrackDifficultyEasyHard) )
            return true;

        // Mathf.RoundToInt rounds halves to the even integer, so both 1.5 and 2.5 give 2.
        return (UnityEngine.Mathf.RoundToInt (candidate.DifficultyFactor) == Checks[FilterTest.TrackDifficultyEasyHard]);
    }

    private bool MaxRaceDurationTest( RaceParameters candidate )
    {
        if( !Checks.ContainsKey( FilterTest.MaxRaceDuration ) )
            return true;

        // The limit is inclusive, so an estimate equal to the stored value still passes.
        return candidate.RaceTimeEstimate <= Checks[FilterTest.MaxRaceDuration];
    }
}

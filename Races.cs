/*
 * Holds the game's fixed catalogue of races as a singleton created on first use, and answers
 * lookups, per-planet queries, filtered lists and random picks over it. The private constructor
 * fills m_model through the Init methods and keeps the tutorial race apart in m_tutorialRace. It
 * then sorts m_model by RequiredXPLevel, and the XP-limited loops below rely on that order to stop
 * early. Three random pickers share one draw pool, m_modelCopy, and remove each race they return,
 * so a race comes back only after the pool empties and is rebuilt. Prices and the featured race id
 * come from Scoring, ownership and XP level come from Career, and one saved progress value comes
 * from PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Other code cannot build a second catalogue because the constructor is private; every caller
/// reaches the one instance through Instance.
/// </summary>
public class Races
{
    /// <summary>
    /// Builds the whole catalogue in one pass, so the first read of Instance pays for all of the
    /// Init calls below.
    /// </summary>
    private Races() 
    {
        // Must exist before the Init methods run, because each of them appends to it.
        m_model = new List<RaceParameters>();
        // Starts empty, so the first call to any random picker fills it from m_model.
        m_modelCopy = new List<RaceParameters>();
        // Only sets m_tutorialRace and adds nothing to m_model. The tutorial race is therefore
        // absent from the random draws, the filters, the per-planet lists and the XP and RaceOrder
        // queries, and only GetRace and the two tutorial getters can return it.
        InitTutorialRace();
        InitSwamp();
        InitFlat();
        InitSmallPopcorn();
        InitDoughnut();
        InitBigPopcorn();
        InitGrassyPeanut();
        // Sorts ascending by RequiredXPLevel, so the loops that stop at the first race above a
        // level see every eligible race before breaking. List.Sort is not stable, so races with
        // the same level may not keep the order in which the Init methods added them.
        m_model.Sort(delegate(RaceParameters x, RaceParameters y) {if (x.RequiredXPLevel < y.RequiredXPLevel) return -1; else if (x.RequiredXPLevel > y.RequiredXPLevel) return 1; return 0; });
	}

    public static Races Instance
    {
        get
        {
            // Created on the first read and reused for the life of the program; nothing here
            // rebuilds or resets it.
            if (s_instance == null)
                s_instance = new Races();
            return s_instance;
        }
    }

    public RaceParameters GetTutorialRace()
    {
        return m_tutorialRace;
    }

    /// <summary>
    /// Chooses between Scoring's featured race and the tutorial race, based on the saved
    /// "TutorialFinish" value.
    /// </summary>
    public RaceParameters GetFeaturedRace()
    {
        // A missing key reads as 99, which is not below 4, so a fresh profile gets the tutorial
        // race. A stored 3 returns the race whose id Scoring.GetFeaturedRace gives. If that id
        // matches no race, GetRace returns null and so does this method.
        if(PlayerPrefs.GetInt("TutorialFinish", 99) < 4)
            return GetRace(Scoring.GetFeaturedRace());
        else return m_tutorialRace;
    }

    /// <summary>
    /// Returns the lowest RequiredXPLevel among the planet's races in m_model. For "PlanetSwamp"
    /// that is 3 and for "GrassyPeanut" it is 5. For "flatPlanet" it is 1, not the tutorial race's
    /// 0, because the tutorial race is not in m_model.
    /// </summary>
    public int GetXPLevelForPlanet(string planetId)
    {
        // Sentinel start value: a planet id with no races leaves it untouched, so callers get 999
        // rather than an error or a null.
        int minRequiredLevel = 999;
        foreach (RaceParameters race in m_model)
        {
            if (race.PlanetId == planetId && race.RequiredXPLevel < minRequiredLevel)
                minRequiredLevel = race.RequiredXPLevel;
        }
        return minRequiredLevel;
    }

    /// <summary>
    /// Picks the planet's race with the lowest RaceOrder, or null when the planet id matches
    /// nothing. For "flatPlanet" that is "flatPlanet_Track1_3" with RaceOrder 1. For "SmallPopcorn"
    /// it is "SmallPopcorn_3_1" with RaceOrder 5.
    /// </summary>
    public RaceParameters GetDefaultRaceForPlanet(string planetId)
    {
        RaceParameters race = null;
        foreach (RaceParameters r in m_model)
        {
            if (r.PlanetId == planetId)
            {
                // The strict comparison keeps the first race found when two share a RaceOrder, so
                // ties go to whichever comes first in the XP-sorted m_model.
                if (race == null || race.RaceOrder > r.RaceOrder)
                    race = r;
            }
        }
        return race;
    }

    /// <summary>
    /// Draws races without repeats from the whole catalogue, ignoring XP level and ownership. After
    /// all races have come out once, the pool refills with all of them.
    /// </summary>
    public RaceParameters GetRandomRace()
    {
        // Refills only when the pool is empty. A partly drained pool left by another picker is
        // used as it stands, even if that picker filled it with a filtered set.
        if (m_modelCopy.Count == 0)
            m_modelCopy = new List<RaceParameters>(m_model);

        // The integer overload of Random.Range excludes its upper bound, so the index always lands
        // inside the pool. The removal that follows stops the same race from being drawn twice
        // before the next refill.
        int index = UnityEngine.Random.Range(0, m_modelCopy.Count);
        RaceParameters race = m_modelCopy[index];
        m_modelCopy.RemoveAt(index);
        return race;
    }

    /// <summary>
    /// Draws from the races the career owns up to its XP level, plus at most one extra race from
    /// PromoteRandom that is kept at the end of the pool. Draws leave that last entry alone until
    /// it is the only one left, so the extra race comes out once every owned race in the pool has
    /// been used.
    /// </summary>
    public RaceParameters GetRandomOwnedRaceWithPromo(Career career, bool allowPromo = true)
    {
        // When promotion is turned off and one entry remains, that entry is dropped and the pool
        // is rebuilt. Draws never take the last slot while others remain, so this lone entry is
        // the promoted race if one was added; if none was, it is the last owned race.
        if (!allowPromo && m_modelCopy.Count == 1)
            m_modelCopy.Clear();
        if (m_modelCopy.Count == 0)
        {
            m_modelCopy = new List<RaceParameters>();
            foreach (RaceParameters model in m_model)
            {
                // Walks m_model in RequiredXPLevel order and stops at the first race above the
                // career's level, which is correct only because the constructor sorted the list.
                if (model.RequiredXPLevel <= career.XPLevel)
                {
                    if (career.IsTrackOwned(model.Id))
                        m_modelCopy.Add(model);
                }
                else
                    break;
            }

            // Appended after every owned race, so it always sits in the last slot of the rebuilt
            // pool.
            RaceParameters p = PromoteRandom(career);
            if(p != null)
                m_modelCopy.Add(p);
        }

        RaceParameters race;
        // A single remaining entry is returned directly, because the range used below would be
        // empty for a pool of one.
        if (m_modelCopy.Count == 1)
        {
            race = m_modelCopy[0];
            m_modelCopy.RemoveAt(0);
        }
        else
        {
            // Random.Range excludes its upper bound, and the bound here is Count - 1, so the last
            // slot is never chosen. Example: with owned A and B and promoted P the pool is [A, B,
            // P], and the first draw picks index 0 or 1. The next pool is [B, P], so index 0 gives
            // B, and then P is returned alone on the following call.
            int index = UnityEngine.Random.Range(0, m_modelCopy.Count - 1);
            race = m_modelCopy[index];
            m_modelCopy.RemoveAt(index);
        }
        return race;
    }

    /// <summary>
    /// Chooses one race, uniformly at random, that the career could be offered but does not own
    /// yet. It returns null when there is no such race within the career's level.
    /// </summary>
    RaceParameters PromoteRandom(Career career)
    {
        List<RaceParameters> list = new List<RaceParameters>();
        foreach (RaceParameters model in m_model)
        {
            
            // Same early stop as the rebuild loop above, and it also depends on m_model being
            // sorted by RequiredXPLevel.
            if (model.RequiredXPLevel <= career.XPLevel)
            {
                // Two kinds of candidate qualify. The first is a race on a planet the career does
                // not own, if Scoring prices it at zero. The second is a race on an owned planet
                // whose track the career does not own. A race on an owned planet whose track is
                // already owned is never offered.
                if (!career.IsPlanetOwned(model.PlanetId) && Scoring.RacePrice(model) == 0)
                    list.Add(model);
                else if (career.IsPlanetOwned(model.PlanetId) && !career.IsTrackOwned(model.Id))
                    list.Add(model);
            }
            else
                break;
        }
        RaceParameters race = null;
        // Random.Range excludes its upper bound, so any index from 0 to Count - 1 is possible.
        if (list.Count > 0)
            race = list[UnityEngine.Random.Range(0, list.Count)];
        return race;
    }

    /// <summary>
    /// Draws without repeats from the races whose RequiredXPLevel is at or below the given level.
    /// It shares the pool with the other pickers.
    /// </summary>
    public RaceParameters GetRandomRaceWithXPLimit(int playerXPLevel)
    {
        // The level only takes effect when the pool is rebuilt. Races left over from an earlier
        // rebuild, or from another picker, are drawn first whatever their level.
        if (m_modelCopy.Count == 0)
        {
            m_modelCopy = new List<RaceParameters>();
            foreach (RaceParameters model in m_model)
            {
                // Example: level 2 admits every race with RequiredXPLevel 1 or 2, and the loop
                // breaks at the first race at level 3. The lowest level in m_model is 1, so
                // callers should pass at least 1 for the rebuilt pool to hold any race.
                if (model.RequiredXPLevel <= playerXPLevel)
                    m_modelCopy.Add(model);
                else
                    break;
            }
        }

        // Removing the race means repeated calls walk through the eligible set once before it is
        // rebuilt.
        int index = UnityEngine.Random.Range(0, m_modelCopy.Count);
        RaceParameters race = m_modelCopy[index];
        m_modelCopy.RemoveAt(index);
        return race;
    }

    /// <summary>
    /// Looks up a race by Id with a linear scan. The first match in m_model wins, so Ids must stay
    /// unique across every Init method.
    /// </summary>
    public RaceParameters GetRace(string id)
    {
        foreach (RaceParameters model in m_model)
        {
            if (model.Id == id)
                return model;
        }
        // The tutorial race is only reachable here after the scan, because it is not in m_model.
        // Its Id "flatPlanet_Track1_tutorial" differs from every catalogue Id, so it cannot shadow
        // one.
        if (id == m_tutorialRace.Id)
            return m_tutorialRace;
        return null;
    }

    /// <summary>
    /// Returns one race chosen at random from GetFilteredRaces, or null when the filter leaves
    /// nothing. Unlike the pool-based pickers, it removes nothing, so repeats across calls are
    /// possible.
    /// </summary>
    public RaceParameters GetRandomRaceWithFilter(RaceFilter filter)
    {
        List<RaceParameters> filteredRaces = GetFilteredRaces(filter);
        if (filteredRaces.Count == 0)
            return null;
        else
        {
            return filteredRaces[UnityEngine.Random.Range(0, filteredRaces.Count)];
        }
    }

    /// <summary>
    /// Returns every catalogue race that passes the filter, in m_model's RequiredXPLevel order, as
    /// a new list each call. The tutorial race is never included.
    /// </summary>
    public List<RaceParameters> GetFilteredRaces(RaceFilter filter)
    {
        List<RaceParameters> filteredRaces = new List<RaceParameters>();
        foreach (RaceParameters race in m_model)
        {
            // filter, ExcludeRaces and ExcludeTracks are all dereferenced without checks, so none
            // of them may be null.
            if (filter.ExcludeRaces.Contains(race))
                continue;
            // Excludes by TrackId, so listing one track drops every race on it, forward and
            // reverse alike.
            if (filter.ExcludeTracks.Contains(race.TrackId))
                continue;
            // Races that survive both exclusion lists are then kept or dropped by the filter's own
            // CheckMatching.
            if (filter.CheckMatching(race))
            {

                filteredRaces.Add(race);
            }
        }
        return filteredRaces;
    }

    /// <summary>
    /// Collects the planet's races into a new list ordered by Scoring.RacePrice, cheapest first. An
    /// unknown planet id gives an empty list.
    /// </summary>
    public List<RaceParameters> GetRacesOfPlanet(string planetId)
    {
        List<RaceParameters> list = new List<RaceParameters>();
        foreach (RaceParameters race in m_model)
        {
            if (race.PlanetId == planetId)
                list.Add(race);
        }

        // Scoring.RacePrice is called afresh for both races in every comparison. Races with equal
        // prices may come out in any order, because List.Sort is not stable.
        list.Sort(delegate(RaceParameters x, RaceParameters y) { if (Scoring.RacePrice(x) < Scoring.RacePrice(y)) return -1; else if (Scoring.RacePrice(x) > Scoring.RacePrice(y)) return 1; return 0; });

        return list;
    }

    /// <summary>
    /// Groups the catalogue by PlanetId into a new dictionary, one list per planet, with six keys
    /// for the races defined here. Each list keeps m_model's order, so it runs from lowest to
    /// highest RequiredXPLevel.
    /// </summary>
    public Dictionary<string, List<RaceParameters>> GetRacesSortedByPlanet()
    {
        Dictionary<string, List<RaceParameters>> pair = new Dictionary<string, List<RaceParameters>>();
        foreach (RaceParameters race in m_model)
        {
            // The first race seen for a planet creates its list, and later races for the same
            // planet are appended to it.
            if (!pair.ContainsKey(race.PlanetId))
            {
                List<RaceParameters> l = new List<RaceParameters>();
                l.Add(race);
                pair.Add(race.PlanetId, l);
            }
            else
            {
                pair[race.PlanetId].Add(race);
            }
        }
        return pair;
    }

    /// <summary>
    /// Returns a new list holding the same RaceParameters objects in RequiredXPLevel order.
    /// Reordering or resizing the result leaves m_model alone, but changing a race's properties
    /// through it changes the catalogue entry.
    /// </summary>
    public List<RaceParameters> GetRacesSortedByXP()
    {
        return new List<RaceParameters>(m_model);
    }

    /// <summary>
    /// Picks up to amount distinct races whose positions in RaceOrder ranking fall between start
    /// and end, inclusive and counted from 1. Positions are ranks, not RaceOrder values.
    /// </summary>
    public List<RaceParameters> GetRandomRacesFromInclusiveRange(int start, int end, int amount)
    {
        List<RaceParameters> races = new List<RaceParameters>(m_model);
        // Sorts a copy, so m_model keeps its RequiredXPLevel order for the other methods.
        races.Sort(delegate(RaceParameters x, RaceParameters y) { if (x.RaceOrder < y.RaceOrder) return -1; else if (x.RaceOrder > y.RaceOrder) return 1; return 0; });


        List<int> indexList = new List<int>();
        // Builds the candidate positions. With the 64 races defined here, start and end must lie
        // between 1 and 64.
        for (int i = start; i <= end; i++)
        {
            // Converts the 1-based position to a 0-based index. Because 4.1 and 4.2 sort between 4
            // and 5, position 5 is "flatPlanet_Track4_1" with RaceOrder 4.1, not the race with
            // RaceOrder 5.
            indexList.Add(i - 1);
        }

        List<RaceParameters> res = new List<RaceParameters>();
        // Each pick removes its position from the candidates, so the result has no duplicates. An
        // amount of zero or less gives an empty list.
        for (int i = 0; i < amount; i++)
        {
            int index = UnityEngine.Random.Range(0, indexList.Count);
            res.Add(races[indexList[index]]);
            indexList.RemoveAt(index);
            // Stops once every position in the range has been used. Example: start 1, end 3 and
            // amount 5 returns only three races, in random order.
            if (indexList.Count == 0)
                break;
        }

        return res;
    }

 
    /// <summary>
    /// Defines the race returned by GetTutorialRace and, on a fresh profile, by GetFeaturedRace. It
    /// reuses the flatPlanet_Track1 track with its own Id and leaves RaceOrder at the constructor's
    /// value.
    /// </summary>
    private void InitTutorialRace()
    {
        m_tutorialRace = new RaceParameters("flatPlanet", "flatPlanet_Track1", 3);
        m_tutorialRace.FieldSize = 30;
        // Must differ from every catalogue Id so that GetRace can tell the tutorial race apart.
        // GetRace only checks it after the catalogue finds no match.
        m_tutorialRace.Id = "flatPlanet_Track1_tutorial";
        m_tutorialRace.Name = "Racing 101";
        m_tutorialRace.Price = 0;
        m_tutorialRace.DifficultyFactor = 1.0f;
        m_tutorialRace.RaceTimeEstimate = 45f;
        // Level 0 sits below every catalogue race, but the tutorial race is outside m_model, so
        // this value plays no part in the level-based filters or in the sort.
        m_tutorialRace.RequiredXPLevel = 0;
        m_tutorialRace.RaceTypeRoadOval = 1;
    }


    /// <summary>
    /// Adds the swamp planet's eleven races over three tracks. Each race is a new RaceParameters
    /// object that is fully set up before it is added.
    /// </summary>
    private void InitSwamp()
    {
        RaceParameters params1;
        //race_swamp_track2_normal
        params1 = new RaceParameters("PlanetSwamp","SwampTrack2", 1);
        // Ids like this one are what GetRace and career ownership checks match against, so
        // changing one breaks lookups of that race.
        params1.Id = "SwampTrack2_1";
        params1.Name = "Swamp challenge";
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceTimeEstimate = 25;
        params1.RequiredXPLevel = 3;
        // RaceOrder feeds GetDefaultRaceForPlanet, which picks this planet's lowest value (12,
        // Tour_de_Swamp_1), and the ranking in GetRandomRacesFromInclusiveRange.
        params1.RaceOrder = 14f;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        // A fresh object per race is required. Setting properties on the old reference after it
        // was added would change the race already in m_model instead of making a new one.
        params1 = new RaceParameters("PlanetSwamp", "SwampTrack2", 4);
        params1.Id = "SwampTrack2_4";
        params1.Name = "Swamp Endurance";
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceTimeEstimate = 100;
        params1.RequiredXPLevel = 3;
        params1.RaceOrder = 15f;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetSwamp", "SwampTrack2", 1);
        params1.Id = "SwampTrack2_1_R";
        params1.Name = "Swamp Strikes Back";
        params1.Price = 2;
        // Reverse variants share the TrackId of their forward race, so excluding the track in a
        // filter drops both.
        params1.IsReverse = true;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 22f;
        params1.RaceTimeEstimate = 25;
        params1.RequiredXPLevel = 5;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetSwamp", "SwampTrack2", 2);
        params1.Id = "SwampTrack2_2_R";
        params1.Name = "Swamp Strikes Back II";
        params1.IsReverse = true;
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceTimeEstimate = 50;
        params1.RequiredXPLevel = 5;
        params1.RaceOrder = 23f;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);
        
        ///Track1
        params1 = new RaceParameters("PlanetSwamp", "SwampTrack1", 1);
        // The four races above never set FieldSize, so they keep whatever value the RaceParameters
        // constructor gives; this block and the next ones set 40.
        params1.FieldSize = 40;
        params1.Id = "Tour_de_Swamp_1";
        params1.Name = "Tour de Swamp";
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 12f;
        params1.RaceTimeEstimate = 30;
        params1.RequiredXPLevel = 3;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetSwamp", "SwampTrack1", 2);
        params1.FieldSize = 40;
        params1.Id = "Tour_de_Swamp_2";
        params1.Name = "Double Swamp Fun";
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 13f;
        params1.RaceTimeEstimate = 60;
        params1.RequiredXPLevel = 3;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetSwamp", "SwampTrack1", 2);
        params1.FieldSize = 40;
        params1.Id = "Tour_de_Swamp_2_R";
        params1.Name = "Swamp Detour";
        params1.IsReverse = true;
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 38f;
        params1.RaceTimeEstimate = 60;
        // This reverse race unlocks at level 3 along with its forward versions, although its
        // RaceOrder of 38 ranks it far later.
        params1.RequiredXPLevel = 3;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        ///Track3
        params1 = new RaceParameters("PlanetSwamp", "SwampTrack3", 1);
        params1.FieldSize = 40;
        params1.Id = "SwampTrack3_1";
        params1.Name = "Swamp Drive";
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 18f;
        params1.RaceTimeEstimate = 20;
        params1.RequiredXPLevel = 4;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetSwamp", "SwampTrack3", 3);
        params1.FieldSize = 40;
        params1.Id = "SwampTrack3_3";
        params1.Name = "Three Times Swamp";
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 19f;
        params1.RaceTimeEstimate = 20;
        params1.RequiredXPLevel = 4;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetSwamp", "SwampTrack3", 1);
        params1.FieldSize = 40;
        params1.Id = "SwampTrack3_1_R";
        params1.Name = "Swamp Reverse";
        params1.Price = 2;
        params1.IsReverse = true;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 39f;
        params1.RaceTimeEstimate = 20;
        // Level 9 races on this planet are only eligible for the XP-limited pickers once the
        // player reaches 9.
        params1.RequiredXPLevel = 9;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetSwamp", "SwampTrack3", 4);
        params1.FieldSize = 40;
        params1.Id = "SwampTrack3_4_R";
        params1.Name = "Test of Swamps";
        params1.Price = 2;
        params1.IsReverse = true;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 40f;
        params1.RaceTimeEstimate = 20;
        params1.RequiredXPLevel = 9;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);
    }

    /// <summary>
    /// Adds the fifteen flatPlanet races over four tracks, including the lowest RaceOrder and the
    /// lowest level in the catalogue.
    /// </summary>
    private void InitFlat()
    {
        RaceParameters params1;

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track1", 1);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track1_1";
        params1.Name = "Flat Some More";
        params1.Price = 2;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 2f;
        params1.RaceTimeEstimate = 13;
        params1.RequiredXPLevel = 1;
        params1.RaceTypeRoadOval = 1;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track1", 3);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track1_3";
        params1.Name = "Flatout";
        params1.Price = 2;
        params1.DifficultyFactor = 1.0f;
        // RaceOrder 1 makes this the race GetDefaultRaceForPlanet returns for "flatPlanet", and
        // position 1 in GetRandomRacesFromInclusiveRange.
        params1.RaceOrder = 1f;
        params1.RaceTimeEstimate = 45;
        // Level 1 is the lowest RequiredXPLevel in m_model, so races at this level are the first
        // ones any XP-limited pool admits.
        params1.RequiredXPLevel = 1;
        params1.RaceTypeRoadOval = 1;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track1", 5);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track1_5_R";
        params1.Name = "Flat Enough";
        params1.Price = 2;
        params1.IsReverse = true;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 7f;
        params1.RaceTimeEstimate = 65;
        params1.RequiredXPLevel = 2;
        params1.RaceTypeRoadOval = 1;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track2", 1);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track2_1";
        params1.Name = "The Great Eight";
        params1.Price = 2;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 8;
        params1.RaceTimeEstimate = 25;
        params1.RequiredXPLevel = 2;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track2", 2);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track2_2";
        params1.Name = "The Mighty Infinity";
        params1.Price = 2;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 9f;
        params1.RaceTimeEstimate = 50;
        params1.RequiredXPLevel = 2;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track2", 1);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track2_1_R";
        params1.Name = "Unrolling Eight";
        params1.Price = 2;
        params1.IsReverse = true;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 26f;
        params1.RaceTimeEstimate = 25;
        params1.RequiredXPLevel = 6;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track2", 2);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track2_2_R";
        params1.Name = "Back From Infinity";
        params1.IsReverse = true;
        params1.Price = 2;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 27;
        params1.RaceTimeEstimate = 50;
        params1.RequiredXPLevel = 6;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track3", 3);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track3_3";
        params1.Name = "Flatter Than Light";
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 3f;
        params1.RaceTimeEstimate = 60;
        params1.RequiredXPLevel = 1;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track3", 5);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track3_5";
        params1.Name = "Flatter Endurance";
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 4f;
        params1.RaceTimeEstimate = 100;
        params1.RequiredXPLevel = 1;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track3", 1);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track3_1_R";
        params1.Name = "Back From Light";
        params1.IsReverse = true;
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 20;
        params1.RaceTimeEstimate = 19;
        params1.RequiredXPLevel = 4;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track3", 3);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track3_3_R";
        params1.Name = "Back From Flat";
        params1.IsReverse = true;
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 21f;
        params1.RaceTimeEstimate = 60;
        params1.RequiredXPLevel = 4;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track4", 1);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track4_1";
        params1.Name = "Smooth Curves";
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        // The fractional RaceOrder slots this race between the integer values 4 and 5, so it moves
        // every later rank up by one.
        params1.RaceOrder = 4.1f;
        params1.RaceTimeEstimate = 30;
        params1.RequiredXPLevel = 1;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track4", 1);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track4_1_R";
        params1.Name = "Backwards Curves";
        params1.IsReverse = true;
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        // The .1 and .2 suffixes keep these two reverse races just after RaceOrder 15 and ahead of
        // 16.
        params1.RaceOrder = 15.1f;
        params1.RaceTimeEstimate = 30;
        params1.RequiredXPLevel = 3;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track4", 2);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track4_2";
        params1.Name = "More Smooth Curves";
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 4.2f;
        params1.RaceTimeEstimate = 60;
        params1.RequiredXPLevel = 1;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("flatPlanet", "flatPlanet_Track4", 2);
        params1.FieldSize = 30;
        params1.Id = "flatPlanet_Track4_2_R";
        params1.Name = "Narrow Curves";
        params1.IsReverse = true;
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 15.2f;
        params1.RaceTimeEstimate = 60;
        params1.RequiredXPLevel = 3;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);
    }

    /// <summary>
    /// Adds the sixteen SmallPopcorn races over four tracks, set up in the same way as the other
    /// planets.
    /// </summary>
    private void InitSmallPopcorn()
    {
        RaceParameters params1;

        //race_smallpopcorn_track3_easy / race_smallpopcorn_track3_hard
        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack3", 1);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_3_1";
        params1.Name = "Fast and Futurous";
        // No code in this class reads Price; the price comparisons here go through
        // Scoring.RacePrice instead.
        params1.Price = 1;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 5f;
        params1.RaceTimeEstimate = 25;
        params1.RequiredXPLevel = 1;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack3", 3);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_3_3";
        params1.Name = "Faster and Futurouser";
        params1.Price = 1;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 6f;
        params1.RaceTimeEstimate = 75;
        params1.RequiredXPLevel = 1;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack3", 1);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_3_1_R";
        params1.Name = "Back to the Futurous";
        params1.Price = 1;
        params1.IsReverse = true;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 16f;
        params1.RaceTimeEstimate = 25;
        params1.RequiredXPLevel = 3;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack3", 2);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_3_2_R";
        params1.Name = "Back to the Futurous II";
        params1.Price = 1;
        params1.IsReverse = true;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 17f;
        params1.RaceTimeEstimate = 50;
        params1.RequiredXPLevel = 3;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        //race_smallpopcorn_track2_easy / race_smallpopcorn_track2_hard
        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack2", 1);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_2_1";
        params1.Name = "Esses";
        params1.Price = 3;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 30f;
        params1.RaceTimeEstimate = 33;
        // From here on the levels of this planet's races jump to 7, 10, 12 and 14, so XP-limited
        // pools reach them much later than its first four races.
        params1.RequiredXPLevel = 7;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack2", 3);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_2_3";
        params1.Name = "Essesses";
        params1.Price = 3;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 31f;
        params1.RaceTimeEstimate = 99;
        params1.RequiredXPLevel = 7;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack2", 1);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_2_1_R";
        params1.Name = "Sesse";
        params1.Price = 3;
        params1.IsReverse = true;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 41f;
        params1.RaceTimeEstimate = 33;
        params1.RequiredXPLevel = 10;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack2", 2);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_2_2_R";
        params1.Name = "Double Sesse";
        params1.Price = 3;
        params1.IsReverse = true;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 42f;
        params1.RaceTimeEstimate = 66;
        params1.RequiredXPLevel = 10;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        //race_smallpopcorn_track1_hard / race_smallpopcorn_track1_easy
        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack1", 1);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_1_1";
        params1.Name = "Canyon Run";
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 49;
        params1.RaceTimeEstimate = 27;
        params1.RequiredXPLevel = 12;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack1", 2);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_1_2";
        params1.Name = "Canyon Run - Run!";
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 50f;
        params1.RaceTimeEstimate = 54;
        params1.RequiredXPLevel = 12;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack1", 1);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_1_1_R";
        params1.Name = "Canyon Escape";
        params1.Price = 2;
        params1.IsReverse = true;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 56f;
        params1.RaceTimeEstimate = 27;
        params1.RequiredXPLevel = 14;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack1", 3);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_1_3_R";
        params1.Name = "Canyon Long Run";
        params1.Price = 2;
        params1.IsReverse = true;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 57;
        params1.RaceTimeEstimate = 81;
        params1.RequiredXPLevel = 14;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        //race_smallpopcorn_track4_easy / race_smallpopcorn_track4_hard
        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack4", 1);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_4_1";
        params1.Name = "Canyon Crash Course";
        params1.Price = 1;
        params1.DifficultyFactor = 1.0f;
        // Returned by GetDefaultRaceForPlanet only if no race on this planet has a lower
        // RaceOrder; here RaceOrder 5 (SmallPopcorn_3_1) wins.
        params1.RaceOrder = 10f;
        params1.RaceTimeEstimate = 22;
        params1.RequiredXPLevel = 2;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack4", 3);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_4_3";
        params1.Name = "Canyon Explained";
        params1.Price = 11;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 11f;
        params1.RaceTimeEstimate = 66;
        params1.RequiredXPLevel = 2;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack4", 1);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_4_1_R";
        params1.Name = "Canyoff";
        params1.Price = 1;
        params1.IsReverse = true;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 34f;
        params1.RaceTimeEstimate = 22;
        params1.RequiredXPLevel = 8;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("SmallPopcorn", "SmallPopcornTrack4", 3);
        params1.FieldSize = 40;
        params1.Id = "SmallPopcorn_4_3_R";
        params1.Name = "Canyon Expertice";
        params1.Price = 1;
        params1.IsReverse = true;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 35f;
        params1.RaceTimeEstimate = 66;
        params1.RequiredXPLevel = 8;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);
    }

    /// <summary>
    /// Adds the seven PlanetDoughnut races over two tracks, all unlocking at level 8 or higher.
    /// </summary>
    private void InitDoughnut()
    {
        RaceParameters params1;

        //race_doughnut_track2_easy / race_doughnut_track2_hard
        params1 = new RaceParameters("PlanetDoughnut", "PlanetDoughnutTrack2", 1);
        params1.FieldSize = 40;
        params1.Id = "Doughnut_2_1";
        params1.Name = "On the Edge";
        params1.Price = 1;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 36;
        params1.RaceTimeEstimate = 20;
        // With 8 as this planet's lowest level, GetXPLevelForPlanet("PlanetDoughnut") returns 8.
        params1.RequiredXPLevel = 8;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetDoughnut", "PlanetDoughnutTrack2", 3);
        params1.FieldSize = 40;
        params1.Id = "Doughnut_2_3";
        params1.Name = "Fun On the Edge";
        params1.Price = 1;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 37f;
        params1.RaceTimeEstimate = 60;
        params1.RequiredXPLevel = 8;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetDoughnut", "PlanetDoughnutTrack2", 2);
        params1.FieldSize = 40;
        params1.Id = "Doughnut_2_2_R";
        params1.Name = "Edge Reversed";
        params1.IsReverse = true;
        params1.Price = 1;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 51f;
        params1.RaceTimeEstimate = 40;
        params1.RequiredXPLevel = 12;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetDoughnut", "PlanetDoughnutTrack2", 5);
        params1.FieldSize = 40;
        params1.Id = "Doughnut_2_5_R";
        params1.Name = "Edge of Endurance";
        params1.IsReverse = true;
        params1.Price = 1;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 52f;
        params1.RaceTimeEstimate = 100;
        params1.RequiredXPLevel = 12;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        //race_doughnut_track1_easy / race_doughnut_track1_hard
        params1 = new RaceParameters("PlanetDoughnut", "PlanetDoughnutTrack1", 1);
        params1.FieldSize = 40;
        params1.Id = "Doughnut_1_1";
        params1.Name = "Doing Doughnuts";
        params1.Price = 1;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 43f;
        params1.RaceTimeEstimate = 41;
        params1.RequiredXPLevel = 10;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetDoughnut", "PlanetDoughnutTrack1", 2);
        params1.FieldSize = 40;
        params1.Id = "Doughnut_1_2";
        params1.Name = "More Doughnuts";
        params1.Price = 1;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 44f;
        params1.RaceTimeEstimate = 82;
        params1.RequiredXPLevel = 10;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetDoughnut", "PlanetDoughnutTrack1", 1);
        params1.FieldSize = 40;
        params1.Id = "Doughnut_1_1_R";
        params1.Name = "Backward Doughnut";
        params1.Price = 1;
        params1.IsReverse = true;
        params1.DifficultyFactor = 1.0f;
        params1.RaceOrder = 45f;
        params1.RaceTimeEstimate = 41;
        params1.RequiredXPLevel = 11;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);


    }
    
    /// <summary>
    /// Adds the eight PlanetPopcornVC races over three tracks, where levels run from 11 to 14.
    /// </summary>
    private void InitBigPopcorn()
    {
        RaceParameters params1;

        //race_bigpopcorn_track12_easy / race_bigpopcorn_track12_hard
        params1 = new RaceParameters("PlanetPopcornVC", "PlanetPopcornVCTrack2", 1);
        params1.FieldSize = 30;
        params1.Id = "TurnLeft_1";
        params1.Name = "Turn Left";
        params1.Price = 3;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 53;
        params1.RaceTimeEstimate = 13;
        params1.RequiredXPLevel = 13;
        // This value is copied as set; Races itself never reads RaceTypeRoadOval.
        params1.RaceTypeRoadOval = 1;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetPopcornVC", "PlanetPopcornVCTrack2", 5);
        params1.FieldSize = 30;
        params1.Id = "TurnLeft_5";
        params1.Name = "More Left Than Ever";
        params1.Price = 3;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 54;
        params1.RaceTimeEstimate = 58;
        params1.RequiredXPLevel = 13;
        params1.RaceTypeRoadOval = 1;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetPopcornVC", "PlanetPopcornVCTrack2", 3);
        params1.FieldSize = 30;
        params1.Id = "TurnLeft_3_R";
        params1.Name = "Turn Right";
        params1.Price = 3;
        params1.IsReverse = true;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 58;
        params1.RaceTimeEstimate = 42;
        params1.RequiredXPLevel = 14;
        params1.RaceTypeRoadOval = 1;
        //Add
        m_model.Add(params1);

        //race_bigpopcorn_track3_easy / race_bigpopcorn_track3_hard
        params1 = new RaceParameters("PlanetPopcornVC", "PlanetPopcornVCTrack3", 1);
        params1.FieldSize = 30;
        // This Id is the same text as the race's TrackId. GetRace compares only Id, so the match
        // is harmless, but the Id must still be unique among races.
        params1.Id = "PlanetPopcornVCTrack3";
        params1.Name = "Popcorn sprint";
        params1.Price = 2;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 46;
        params1.RaceTimeEstimate = 22;
        params1.RequiredXPLevel = 11;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetPopcornVC", "PlanetPopcornVCTrack3", 1);
        params1.FieldSize = 30;
        params1.Id = "PlanetPopcornVCTrack3_R";
        params1.Name = "Against the Popcorn";
        params1.Price = 2;
        params1.IsReverse = true;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 47;
        params1.RaceTimeEstimate = 22;
        params1.RequiredXPLevel = 11;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        //race_bigpopcorn_track4_easy / race_bigpopcorn_track4_hard
        params1 = new RaceParameters("PlanetPopcornVC", "PlanetPopcornVCTrack4", 1);
        params1.FieldSize = 30;
        params1.Id = "Bridge_racer_1";
        params1.Name = "Bridge racer";
        params1.Price = 1;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 48f;
        params1.RaceTimeEstimate = 50;
        params1.RequiredXPLevel = 11;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetPopcornVC", "PlanetPopcornVCTrack4", 3);
        params1.FieldSize = 30;
        params1.Id = "Bridge_racer_3";
        params1.Name = "Fittest of the Fast";
        params1.Price = 1;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 59;
        params1.RaceTimeEstimate = 150;
        params1.RequiredXPLevel = 14;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("PlanetPopcornVC", "PlanetPopcornVCTrack4", 2);
        params1.FieldSize = 30;
        params1.Id = "Bridge_racer_2_R";
        params1.Name = "Bridge Racer 180";
        params1.Price = 1;
        params1.IsReverse = true;
        params1.DifficultyFactor = 2f;
        params1.RaceOrder = 60;
        params1.RaceTimeEstimate = 100;
        params1.RequiredXPLevel = 14;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);
    }

    /// <summary>
    /// Adds the seven GrassyPeanut races over two tracks.
    /// </summary>
    private void InitGrassyPeanut()
    {
        RaceParameters params1;

        //race_grassypeanut_track3_easy / race_grassypeanut_track3_hard
        params1 = new RaceParameters("GrassyPeanut", "GrassyPeanutTrack3", 1);
        params1.FieldSize = 40;
        params1.Id = "GrassyPeanut_3_1";
        params1.Name = "Moody Mile";
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 24;
        params1.RaceTimeEstimate = 20;
        // Level 5 is this planet's lowest, so GetXPLevelForPlanet("GrassyPeanut") returns 5.
        params1.RequiredXPLevel = 5;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("GrassyPeanut", "GrassyPeanutTrack3", 3);
        params1.FieldSize = 40;
        params1.Id = "GrassyPeanut_3_3";
        params1.Name = "Moody Triple";
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 25;
        params1.RaceTimeEstimate = 60;
        params1.RequiredXPLevel = 5;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("GrassyPeanut", "GrassyPeanutTrack3", 1);
        params1.FieldSize = 40;
        params1.Id = "GrassyPeanut_3_1_R";
        params1.Name = "Not in the Mood";
        params1.Price = 2;
        params1.IsReverse = true;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 32;
        params1.RaceTimeEstimate = 20;
        params1.RequiredXPLevel = 7;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("GrassyPeanut", "GrassyPeanutTrack3", 2);
        params1.FieldSize = 40;
        params1.Id = "GrassyPeanut_3_2_R";
        params1.Name = "Against the Mood";
        params1.Price = 2;
        params1.IsReverse = true;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 33;
        params1.RaceTimeEstimate = 40;
        params1.RequiredXPLevel = 7;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        //race_grassypeanut_track1_easy / race_grassypeanut_track1_hard
        params1 = new RaceParameters("GrassyPeanut", "GrassyPeanutTrack1", 2);
        params1.FieldSize = 40;
        params1.Id = "GrassyPeanut_1_2";
        params1.Name = "Fallen Leaves";
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 28;
        params1.RaceTimeEstimate = 40;
        params1.RequiredXPLevel = 6;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("GrassyPeanut", "GrassyPeanutTrack1", 5);
        params1.FieldSize = 40;
        params1.Id = "GrassyPeanut_1_5";
        params1.Name = "Autumn Endurance";
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        params1.RaceOrder = 29f;
        params1.RaceTimeEstimate = 100;
        params1.RequiredXPLevel = 6;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);

        params1 = new RaceParameters("GrassyPeanut", "GrassyPeanutTrack1", 3);
        params1.FieldSize = 40;
        params1.Id = "GrassyPeanut_1_5_R";
        params1.Name = "Eternal Autumn";
        params1.IsReverse = true;
        params1.Price = 2;
        params1.DifficultyFactor = 3f;
        // RaceOrder 55 and level 13 put this reverse race well after its forward versions at 28
        // and 29.
        params1.RaceOrder = 55;
        params1.RaceTimeEstimate = 60;
        params1.RequiredXPLevel = 13;
        params1.RaceTypeRoadOval = 0;
        //Add
        m_model.Add(params1);
    }


    /// <summary>
    /// The catalogue of every race except the tutorial, sorted by RequiredXPLevel after
    /// construction. Every query reads it and none of the public methods change it.
    /// </summary>
    List<RaceParameters> m_model;
    /// <summary>
    /// The shared draw pool used by GetRandomRace, GetRandomOwnedRaceWithPromo and
    /// GetRandomRaceWithXPLimit. Each of them removes what it returns and rebuilds the pool, in its
    /// own way, when it is empty.
    /// </summary>
    List<RaceParameters> m_modelCopy;
    /// <summary>
    /// The tutorial race, kept outside m_model, and set once by InitTutorialRace during
    /// construction.
    /// </summary>
    RaceParameters m_tutorialRace;
    /// <summary>
    /// The single instance, set on the first read of Instance.
    /// </summary>
    private static Races s_instance;
}

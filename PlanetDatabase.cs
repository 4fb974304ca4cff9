/*
 * Keeps the game's planets, each with an ordered list of tracks, behind one lazily created
 * instance. Building that instance fills the list with built-in planets and passes it to
 * ObjectReadWriter.SerializeObject with a path under the internal data path. Update can later swap
 * in a whole new list. Lookups scan the list by id, and the next/previous methods step through
 * planets or through one planet's tracks, wrapping at either end, so the order in which items were
 * added decides navigation.
 */
using UnityEngine;
using ProtoBuf;
using System.Collections.Generic;

public class PlanetDatabase
{
    /// <summary>
    /// Created on the first read of Instance and reused for the rest of the run.
    /// </summary>
    static PlanetDatabase s_instance;
    private PlanetDatabase()
    {
        Model = new List<PlanetParameters>();
        // The list must be filled before it is serialized, or the written data would be empty.
        InitWithDummyData();
        ObjectReadWriter.SerializeObject(Model, StorageLocator.InternalDataPath() + "/PlanetParameters.bytes");
        Debug.Log("Planet parameters written...");
    }

    public static PlanetDatabase Instance
    {
        get
        {
            // Only the first access runs the constructor, and with it the write to storage; later
            // accesses return the same object.
            if (s_instance == null)
                s_instance = new PlanetDatabase();
            return s_instance;
        }
    }

	public List<PlanetParameters> Model;
    /// <summary>
    /// A null argument keeps the current list and only logs. Otherwise the passed list itself
    /// becomes Model, so later changes the caller makes to it show up here.
    /// </summary>
    public void Update(List<PlanetParameters> data)
    {
        if (data != null)
        {
            Debug.Log("Updating planet parameters.");
            Model = data;
        }
        else
        {
            Debug.Log("Could not fetch planet parameters from server!");
        }
    }
    /// <summary>
    /// The add order here sets the planet order used by GetNextPlanet and GetPrevPlanet and the
    /// track order used by GetNextTrack and GetPrevTrack. The first track added to each planet is
    /// the one the planet steps return.
    /// </summary>
    void InitWithDummyData()
    {
        //popcorn planet
        PlanetParameters pi = new PlanetParameters("PlanetPopcornVC");
        // Unlike the later tracks, this one leaves SupportMultiLap at whatever default
        // TrackParameters gives it.
        TrackParameters ti = new TrackParameters("PlanetPopcornVCTrack1");

        pi.Tracks.Add(ti);
        pi.Name = "Popcorn";
        ti = new TrackParameters("PlanetPopcornVCTrack4");
		ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("PlanetPopcornVCTrack2");
		ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);
        ti = new TrackParameters("PlanetPopcornVCTrack3");
		// This is the only built-in track set to not support multiple laps.
		ti.SupportMultiLap = false;
        pi.Tracks.Add(ti);

        Model.Add(pi);

        //Second popcorn planet
        pi = new PlanetParameters("SmallPopcorn");
        pi.Name = "Rock Valley";

        ti = new TrackParameters("SmallPopcornTrack1");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("SmallPopcornTrack2");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);
        ti = new TrackParameters("SmallPopcornTrack3");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("SmallPopcornTrack4");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);
        Model.Add(pi);

        //swamp
        pi = new PlanetParameters("PlanetSwamp");
        pi.Name = "Swampland";
        ti = new TrackParameters("SwampTrack1");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("SwampTrack2");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);
        ti = new TrackParameters("SwampTrack3");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        Model.Add(pi);


        //planet Doughnut
        pi = new PlanetParameters("PlanetDoughnut");
        pi.Name = "Doughnut World";

        ti = new TrackParameters("PlanetDoughnutTrack1");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("PlanetDoughnutTrack2");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        Model.Add(pi);

        //grassy peanut
        pi = new PlanetParameters("GrassyPeanut");
        pi.Name = "Autumn Rock";

        ti = new TrackParameters("GrassyPeanutTrack1");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("GrassyPeanutTrack2");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("GrassyPeanutTrack3");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        Model.Add(pi);

        //67P
        pi = new PlanetParameters("Planet67P");
        pi.Name = "67P/C-G";

        ti = new TrackParameters("Planet67PTrack1");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        Model.Add(pi);

        //Flat Planet
        pi = new PlanetParameters("flatPlanet");
        pi.Name = "Flattest of Flats";

        ti = new TrackParameters("flatPlanet_Track1");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("flatPlanet_Track2");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("flatPlanet_Track3");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        ti = new TrackParameters("flatPlanet_Track4");
        ti.SupportMultiLap = true;
        pi.Tracks.Add(ti);

        Model.Add(pi);


    }


	/// <summary>
	/// Returns the first planet whose Id matches, so a duplicate id later in the list is never
	/// reached. A miss logs an error and returns null.
	/// </summary>
	public PlanetParameters GetPlanet(string id)
	{
		foreach(PlanetParameters p in Model)
		{
			if(p.Id == id)
			{
				return p;
			}
		}

		Debug.LogError("Didn't find planet " + id);
		return null;
	}

	/// <summary>
	/// Searches every planet's tracks in list order, so a track id shared by two planets resolves
	/// to the one on the earlier planet.
	/// </summary>
	public TrackParameters GetTrack(string id)
	{
		foreach(PlanetParameters p in Model)
		{
			foreach(TrackParameters t in p.Tracks)
			{
				if(t.Id == id)
				{
					return t;
				}
			}
		}

		Debug.LogError("Didn't find track " + id);
		return null;
	}

	public void GetRandomPlanetAndTrack(out PlanetParameters pp, out TrackParameters tp)
	{
		// The integer Random.Range excludes its upper bound, giving an index from 0 to Count-1.
		// This needs at least one planet, and the chosen planet needs at least one track.
		int pi = Random.Range(0, Model.Count);
		pp = Model[pi];
		int ti = Random.Range(0, pp.Tracks.Count);
		tp = pp.Tracks[ti];
	}

    /// <summary>
    /// Wraps forward. With the seven built-in planets, the id at index 6 gives Model[0]. An unknown
    /// id sets both outputs to null. The track is always the chosen planet's first track.
    /// </summary>
    public void GetNextPlanet(out PlanetParameters pp, out TrackParameters tp, string id)
    {
        int pi = -1;
        for (int i = 0; i < Model.Count; i++)
        {
            if(Model[i].Id == id)
            {
                pi = i;
                break;
            }
        }

        if(pi < 0)
        {
            pp = null;
            tp = null;
        }
        else if(pi == Model.Count-1)
        {
            pp = Model[0];
            tp = pp.Tracks[0];
        }
        else
        {
            pp = Model[pi+1];
            tp = pp.Tracks[0];
        }
    }

    /// <summary>
    /// Wraps backward. With seven planets, the id at index 0 gives Model[6]. An unknown id sets
    /// both outputs to null.
    /// </summary>
    public void GetPrevPlanet(out PlanetParameters pp, out TrackParameters tp, string id)
    {
        int pi = -1;
        for (int i = 0; i < Model.Count; i++)
        {
            if (Model[i].Id == id)
            {
                pi = i;
                break;
            }
        }

        if (pi < 0)
        {
            pp = null;
            tp = null;
        }
        else if (pi == 0)
        {
            pp = Model[Model.Count-1];
            tp = pp.Tracks[0];
        }
        else
        {
            pp = Model[pi - 1];
            tp = pp.Tracks[0];
        }
    }

    /// <summary>
    /// Returns null for an unknown track, or for an unknown planet (which GetPlanet also logs). For
    /// example, from SwampTrack3, the last of three, it wraps to SwampTrack1. On a one-track planet
    /// it returns the same track.
    /// </summary>
    public TrackParameters GetNextTrack(string planetId, string id)
    {
        int ti = -1;
        PlanetParameters pp = GetPlanet(planetId);

        if (pp == null)
            return null;

        for (int i = 0; i < pp.Tracks.Count; i++)
        {
            if (id == pp.Tracks[i].Id)
            {
                ti = i;
                break;
            }
        }

        if (ti < 0)
        {
            return null;
        }
        else if (ti == pp.Tracks.Count - 1)
        {
            return pp.Tracks[0];
        }
        else
        {
            return pp.Tracks[ti + 1];
        }
    }

    /// <summary>
    /// Mirrors GetNextTrack. From SwampTrack1 it wraps to SwampTrack3, and on a one-track planet it
    /// returns the same track.
    /// </summary>
    public TrackParameters GetPrevTrack(string planetId, string id)
    {
        int ti = -1;
        PlanetParameters pp = GetPlanet(planetId);

        if (pp == null)
            return null;

        for (int i = 0; i < pp.Tracks.Count; i++)
        {
            if (id == pp.Tracks[i].Id)
            {
                ti = i;
                break;
            }
        }

        if (ti < 0)
        {
            return null;
        }
        else if (ti == 0)
        {
            return pp.Tracks[pp.Tracks.Count-1];
        }
        else
        {
            return pp.Tracks[ti - 1];
        }
    }

}

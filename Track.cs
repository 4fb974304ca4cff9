/*
 * Holds a race track's layout and answers lap queries: start and finish transforms, checkpoint
 * order, random start spots, ghost trails and event subscriptions. Reverse flips the layout in
 * place, and only once. After it, the start and finish getters, SubscribeFinishline and
 * GetCheckpointPosition all swap the start transform with the finish line.
 */
using UnityEngine;
using System.Collections.Generic;

public class Track : MonoBehaviour
{
    /// <summary>
    /// Prefix for stored track surface data. TrackSurfaceGenerator writes its files as
    /// TrackSurface_ followed by the TrackId.
    /// </summary>
    public const string TRACK_SURFACE_DATA_PATH_PREFIX = "PreInstalledData/Tracks/TrackSurface_";

    public Transform            TrackStart;
    public List<Checkpoint>     Checkpoints;
    public string               TrackId;

    public TrackParameters      TrackParameters;
    public FinishLine           FinishLine;
    public Transform            ArrowRoot;
    public Transform            MenuCameraPosition;
    public Spline               TrackSplineHigh;
    public Spline               TrackSplineLow;
    public bool                 IsReverse;

    public GameObject                   GhostTrailPrefab;
    private List<GameObject>            m_trails;

    void Start()
    {
        // Parameters are looked up by TrackId when the object starts, so TrackId must be set
        // before then.
        TrackParameters = GameController.PlanetDatabase.GetTrack(TrackId);
    }

    public Transform GetMenuCameraPosition()
    {
        if (MenuCameraPosition == null)
        {
            return GetStartLine();
        }
        return MenuCameraPosition;
    }
    public Transform GetStartLine()
    {
        if (IsReverse)
        {
            return FinishLine.transform;
        }
        return TrackStart;
    }
    public Transform GetFinishLine()
    {
        if (!IsReverse)
        {
            return FinishLine.transform;
        }
        return TrackStart;
    }

    /// <summary>
    /// Runs only once: a track that is already reversed returns at once.
    /// </summary>
    public void Reverse()
    {
        if (IsReverse)
        { 
            return;
        }
        IsReverse = !IsReverse;
        TrackStart.Rotate(Vector3.up, 180, Space.Self);
        // When start and finish share one transform it is turned only once, since a second half
        // turn would undo the first.
        if (TrackStart != FinishLine.transform)
        {
            FinishLine.transform.Rotate(Vector3.up, 180, Space.Self);
        }

        // Checkpoints are renumbered from the far end and the list is reversed. With 3
        // checkpoints, the old first entry gets id 2 and becomes the last entry.
        List<Checkpoint> newOrder = new List<Checkpoint>();
        for (int i = 0; i < Checkpoints.Count; i++)
        {
            Checkpoints[i].CheckpointId = Checkpoints.Count - 1 - i;
            Checkpoints[i].transform.Rotate(Vector3.up, 180, Space.Self);
            newOrder.Add(Checkpoints[Checkpoints.Count - 1 - i]);
        }
        Checkpoints = newOrder;

        RotateArrows();
    }

    void RotateArrows()
    {
        if (ArrowRoot == null)
        {
            return;
        }

        for (int i=0;i<ArrowRoot.childCount;i++)
        {
            ArrowRoot.GetChild(i).Rotate(Vector3.up, 180, Space.Self);
        }
    }

    public void ResetTrack()
    {
        foreach(Checkpoint checkpoint in Checkpoints)
        {
            checkpoint.SetCheckpointTriggerState(false);
        }
    }
    public void GetRandomStartPosition(out Vector3 position, out Quaternion rotation)
    {
        // The spot lies up to 22.5 units to either side of the start line along its right axis. It
        // is raised 5 units, snapped to the surface, then lifted by the returned normal.
        float deviation = 22.5f;
        position = GetStartLine().position + Random.Range(-deviation, deviation) * GetStartLine().right;
        Vector3 normal = GetStartLine().up;
        position += 5.0f * normal;

        // The result of GetSurface is not checked, so a miss still uses whatever it returned.
        ClosestSurfaceFinder.GetSurface(out position, out normal, position, 2, normal);
        position += normal;

        rotation = GetStartLine().rotation;
    }

    public void GenerateTrails(List<RaceData> ghosts)
    {
        if(m_trails == null)
        {
            m_trails = new List<GameObject>();
        }

        if (ghosts.Count == 0)
        {
            return;
        }

        // If the first trail's RaceId matches the first ghost's, the existing trails are treated
        // as current and kept.
        if (m_trails.Count > 0)
        {
            if (m_trails[0].GetComponent<GhostTrail>().RaceId == ghosts[0].RaceId)
            {
                return;
            }
        }

        GOTools.DestroyAndClear(m_trails);

        // The trail count is capped at 15 divided by the lap count, in whole numbers: 3 laps allow
        // 5 trails and 4 laps allow 3.
        int ghostsCount = Mathf.Min(ghosts.Count, 15 / ghosts[0].MaxLapCount);
        for(int i=0; i<ghostsCount; i++)
        {
            GenerateTrail(ghosts[i]);
        }

        // Merges the static objects under this track, including the new trails, for static
        // batching.
        StaticBatchingUtility.Combine(this.gameObject);
    }

    private void GenerateTrail(RaceData ghost)
    {
        GameObject trail = Instantiate(GhostTrailPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        trail.transform.parent = this.transform;
        trail.GetComponent<GhostTrail>().SetData(ghost);
        m_trails.Add(trail);
    }

    public int CheckpointsPerLap()
    {
        // One more than the number of checkpoints, because the finish line also counts.
        return Checkpoints.Count + 1;
    }
    
    public void SubscribeCheckpoints(Checkpoint.OnCheckpointTrigger callback)
    {
        foreach(Checkpoint checkpoint in Checkpoints)
        {
            // A track that stayed loaded for the next race is subscribed once, not again.
            checkpoint.CheckpointTrigger -= callback;
            checkpoint.CheckpointTrigger += callback;
        }
    }

    public void SubscribeFinishline(FinishLine.OnFinishLineTrigger callback)
    {
        if (IsReverse)
        {
            // A reversed track finishes at TrackStart, which must carry its own FinishLine
            // component.
            TrackStart.GetComponent<FinishLine>().FinishLineTrigger -= callback;
            TrackStart.GetComponent<FinishLine>().FinishLineTrigger += callback;
        }
        else
        {
            FinishLine.FinishLineTrigger -= callback;
            FinishLine.FinishLineTrigger += callback;
        }
    }

    public Transform GetCheckpointPosition(int checkpointNumber)
    {
        // With 3 checkpoints there are 4 per lap. Number 5 gives Checkpoints[0], and number 8
        // gives the finish line, the start transform on a reversed track.
        int modulo = checkpointNumber % CheckpointsPerLap();
        if (modulo == 0)
        {
            return GetFinishLine();
        }
        return Checkpoints[modulo - 1].transform;
    }
}

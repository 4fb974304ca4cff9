using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// One driven race: its laps and checkpoint times, the result, and the ghost capture that replays
/// it.
/// </summary>
[ProtoContract]
public class RaceData
{
    public RaceData()
    {
        Laps = new List<Lap>();
        CheckpointTimes = new List<float>();
        // -1 is the wire default of the rating, so an unset rating reads back as -1.
        PlayerRating = -1;
    }

    public RaceData(string raceId, string trackId, int maxLapCount) : this()
    {
        RaceId = raceId;
        TrackId = trackId;
        MaxLapCount = maxLapCount;
    }

    [ProtoMember(1)] public int MaxLapCount { get; set; }
    [ProtoMember(2)] public int Position { get; set; }
    [ProtoMember(3)] public List<Lap> Laps { get; set; }
    [ProtoMember(4)] public float RaceTime { get; set; }
    [ProtoMember(5)] public string Name { get; set; }
    [ProtoMember(6)] public string TrackId { get; set; }
    [ProtoMember(7)] public string RaceId { get; set; }
    [ProtoMember(8)] public string PlayerId { get; set; }
    [ProtoMember(9)][System.ComponentModel.DefaultValue(-1)] public float PlayerRating { get; set; }
    [ProtoMember(10)] public GhostCaptureData CaptureData { get; set; }
    [ProtoMember(11)] public string PlayerName { get; set; }
    [ProtoMember(12)] public string Flag { get; set; }
    [ProtoMember(13)] public RaceResult RaceResult { get; set; }
    [ProtoMember(14)] public List<float> CheckpointTimes { get; set; }
    [ProtoMember(15)] public bool IsOfficial { get; set; }

    /// <summary>
    /// The lap being driven, counted from 1 like Race.CurrentLap; Laps holds one entry per started
    /// lap, so it is the count of that list.
    /// </summary>
    public int CurrentLap { get { return Laps.Count; } }
}

/// <summary>
/// A ghost recording: the frames captured every CaptureInterval physics steps, with positions and
/// rotations scaled by PrecisionFactor.
/// </summary>
[ProtoContract]
public class GhostCaptureData
{
    public GhostCaptureData()
    {
        Data = new List<GhostCaptureFrame>();
    }

    public GhostCaptureData(int captureInterval, int bufferSize, int precisionFactor)
    {
        CaptureInterval = captureInterval;
        PrecisionFactor = precisionFactor;
        Data = new List<GhostCaptureFrame>(bufferSize > 0 ? bufferSize : 0);
    }

    [ProtoMember(1)] public int CaptureInterval { get; set; }
    [ProtoMember(2)] public List<GhostCaptureFrame> Data { get; set; }
    [ProtoMember(3)] public int PrecisionFactor { get; set; }
}

/// <summary>
/// One captured pose, a key frame or a delta to the previous one, as seven ints: position x, y, z
/// and rotation x, y, z, w, each times the capture's PrecisionFactor.
/// </summary>
[ProtoContract]
public class GhostCaptureFrame
{
    public GhostCaptureFrame()
    {
        PositionRotationShadowPositionRotation = new List<int>();
    }

    public GhostCaptureFrame(List<int> data, RaceEvent frameEvent) : this(data, frameEvent, false)
    {
    }

    public GhostCaptureFrame(List<int> data, RaceEvent frameEvent, bool isKeyframe)
    {
        PositionRotationShadowPositionRotation = data;
        FrameEvent = frameEvent;
        IsKeyframe = isKeyframe;
    }

    [ProtoMember(1, IsPacked = true)] public List<int> PositionRotationShadowPositionRotation { get; set; }
    [ProtoMember(2)] public RaceEvent FrameEvent { get; set; }
    [ProtoMember(3)] public bool IsKeyframe { get; set; }

    /// <summary>
    /// Still scaled by the capture's PrecisionFactor, which GhostCarPose divides out.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            List<int> d = PositionRotationShadowPositionRotation;
            return new Vector3(d[0], d[1], d[2]);
        }
    }

    /// <summary>
    /// Still scaled by the capture's PrecisionFactor, which GhostCarPose divides out.
    /// </summary>
    public Quaternion Rotation
    {
        get
        {
            List<int> d = PositionRotationShadowPositionRotation;
            return new Quaternion(d[3], d[4], d[5], d[6]);
        }
    }
}

/// <summary>
/// A race on offer: which planet and track, how many laps, and its price and standing.
/// </summary>
[ProtoContract]
public class RaceParameters
{
    public RaceParameters()
    {
    }

    public RaceParameters(string planetId, string trackId, int lapCount)
    {
        PlanetId = planetId;
        TrackId = trackId;
        LapCount = lapCount;
    }

    [ProtoMember(1)] public int LapCount { get; set; }
    [ProtoMember(2)] public string TrackId { get; set; }
    [ProtoMember(3)] public string PlanetId { get; set; }
    [ProtoMember(4)] public string Id { get; set; }
    [ProtoMember(5)] public int FieldSize { get; set; }
    [ProtoMember(6)] public string Name { get; set; }
    [ProtoMember(7)] public int Price { get; set; }
    [ProtoMember(8)] public bool IsReverse { get; set; }
    [ProtoMember(9)] public float DifficultyFactor { get; set; }
    [ProtoMember(10)] public float SurvivalFactor { get; set; }
    [ProtoMember(11)] public float RaceTimeEstimate { get; set; }
    [ProtoMember(12)] public int RequiredXPLevel { get; set; }
    [ProtoMember(13)] public int RaceTypeRoadOval { get; set; }
    [ProtoMember(14)] public float RaceOrder { get; set; }
}

[ProtoContract]
public class Data_Vector3
{
    [ProtoMember(1)] public float X { get; set; }
    [ProtoMember(2)] public float Y { get; set; }
    [ProtoMember(3)] public float Z { get; set; }

    public static implicit operator Vector3(Data_Vector3 v)
    {
        return new Vector3(v.X, v.Y, v.Z);
    }

    public static explicit operator Data_Vector3(Vector3 v)
    {
        return new Data_Vector3 { X = v.x, Y = v.y, Z = v.z };
    }
}

[ProtoContract]
public class Data_Quaternion
{
    [ProtoMember(1)] public float X { get; set; }
    [ProtoMember(2)] public float Y { get; set; }
    [ProtoMember(3)] public float Z { get; set; }
    [ProtoMember(4)] public float W { get; set; }
}

/// <summary>
/// The triangle data of a track surface, as the surface generator writes it.
/// </summary>
[ProtoContract]
public class TrackSurfaceData
{
    public TrackSurfaceData()
    {
        Data = new List<int>();
    }

    [ProtoMember(1)] public List<int> Data { get; set; }
}

/*
 * Protocol-buffer contracts, read and written through protobuf-net, for the player's career and
 * for the leaderboards and rankings the server returns. Each ProtoMember number is the wire
 * identity of its property, so numbers must stay fixed while names may change. Constructors fill
 * every collection with an empty one. They also put -1 into each rating whose DefaultValue is -1,
 * so the in-memory default and the wire default agree. The three leaderboard types share one
 * shape: a short top list plus a window of further entries.
 */
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The player's career as stored locally and on the server: progress, credits, purchases, personal
/// bests and cup standings.
/// </summary>
[ProtoContract]
public class CareerData
{
    /// <summary>
    /// Every collection starts empty, so code holding a new CareerData can add purchases, bests or
    /// cup states without a null check.
    /// </summary>
    public CareerData()
    {
        TournamentResults = new Dictionary<string, TournamentResults>();
        PersonalBests = new Dictionary<string, float>();
        SizeTest = new List<GhostCaptureFrame>();
        RacesPurchased = new List<string>();
        PlanetsPurchased = new List<string>();
        DailyChallengeTimestamps = new Dictionary<string, long>();
        CupNodeStatuses = new Dictionary<string, CupNodeStatus>();
        // -1 is the wire default of these two, so an unset value reads back as -1.
        PlayerRating = -1;
        Tickets = -1;
    }

    /// <summary>
    /// Changing a number below, or reusing a freed one, makes data stored under the old layout land
    /// in the wrong property or be dropped.
    /// </summary>
    [ProtoMember(1)] public string PlayerId { get; set; }
    [ProtoMember(2)] public string PlayerName { get; set; }
    [ProtoMember(3)] public string TeamId { get; set; }
    /// <summary>
    /// The attribute and the -1 set in the constructor must change together. If they differ, a
    /// rating of -1, which is left off the wire, reads back as the constructor's value instead.
    /// </summary>
    [ProtoMember(5)][System.ComponentModel.DefaultValue(-1)] public float PlayerRating { get; set; }
    [ProtoMember(6)] public int XP { get; set; }
    [ProtoMember(7)] public int Score { get; set; }
    [ProtoMember(8)] public string Flag { get; set; }
    [ProtoMember(9)] public Dictionary<string, TournamentResults> TournamentResults { get; set; }
    [ProtoMember(10)] public int TeamXP { get; set; }
    [ProtoMember(11)][System.ComponentModel.DefaultValue(-1)] public int Tickets { get; set; }
    [ProtoMember(12)] public Dictionary<string, float> PersonalBests { get; set; }
    [ProtoMember(13)] public int RacesFinished { get; set; }
    [ProtoMember(14)] public int RacesWon { get; set; }
    [ProtoMember(15)] public List<GhostCaptureFrame> SizeTest { get; set; }
    [ProtoMember(16)] public string CareerProgress { get; set; }
    [ProtoMember(17)] public string FacebookId { get; set; }
    [ProtoMember(18)] public int SkillRanking { get; set; }
    [ProtoMember(19)] public long CreditRefillTimeStamp { get; set; }
    [ProtoMember(20)] public List<string> RacesPurchased { get; set; }
    [ProtoMember(21)] public List<string> PlanetsPurchased { get; set; }
    [ProtoMember(22)] public Dictionary<string, long> DailyChallengeTimestamps { get; set; }
    [ProtoMember(23)] public Dictionary<string, CupNodeStatus> CupNodeStatuses { get; set; }
    [ProtoMember(24)] public string Platform { get; set; }
    [ProtoMember(25)] public int MedalsWon { get; set; }
    [ProtoMember(26)] public float DriverPoints { get; set; }
    [ProtoMember(27)] public int DriverRanking { get; set; }
}

/// <summary>
/// Progress in one cup node: tries so far, the rating frozen on entry, and whether it is done.
/// </summary>
[ProtoContract]
public class CupNodeStatus
{
    [ProtoMember(1)] public int TryCount { get; set; }
    [ProtoMember(2)] public float FreezeRating { get; set; }
    [ProtoMember(3)] public bool IsCompleted { get; set; }
}

/// <summary>
/// A player's public identity with a skill rating. The parameterless constructor gives SkillRating
/// the -1 that matches its DefaultValue, so an instance read from bytes without field 3 holds -1.
/// </summary>
[ProtoContract]
public class PlayerData
{
    public PlayerData()
    {
        SkillRating = -1;
    }

    /// <summary>
    /// Sets every member from the arguments. Passing -1 as skillRating gives the same bytes as
    /// leaving the rating unset.
    /// </summary>
    public PlayerData(string id, string name, float skillRating, string flag, string teamId)
    {
        Id = id;
        Name = name;
        SkillRating = skillRating;
        Flag = flag;
        TeamId = teamId;
    }

    [ProtoMember(1)] public string Id { get; set; }
    [ProtoMember(2)] public string Name { get; set; }
    [ProtoMember(3)][System.ComponentModel.DefaultValue(-1)] public float SkillRating { get; set; }
    [ProtoMember(4)] public string Flag { get; set; }
    [ProtoMember(5)] public string TeamId { get; set; }
}

/// <summary>
/// A race's leaderboard: the top three, and a window of the rest starting at TheRestRangeStart.
/// </summary>
[ProtoContract]
public class BestRaceTimes
{
    /// <summary>
    /// Both lists start empty, so a new instance has empty lists rather than null ones.
    /// </summary>
    public BestRaceTimes()
    {
        Top3 = new List<BestRaceTimesItem>();
        TheRest = new List<BestRaceTimesItem>();
    }

    [ProtoMember(1)] public string RaceId { get; set; }
    [ProtoMember(2)] public List<BestRaceTimesItem> Top3 { get; set; }
    [ProtoMember(3)] public List<BestRaceTimesItem> TheRest { get; set; }
    /// <summary>
    /// There is no DefaultValue here, so 0 is both the value left off the wire and the value when
    /// the server sends none.
    /// </summary>
    [ProtoMember(4)] public int TheRestRangeStart { get; set; }
}

/// <summary>
/// One leaderboard row. Each row carries its own RaceId as well as the race id on the enclosing
/// BestRaceTimes.
/// </summary>
[ProtoContract]
public class BestRaceTimesItem
{
    [ProtoMember(1)] public string RaceId { get; set; }
    [ProtoMember(2)] public string PlayerId { get; set; }
    [ProtoMember(3)] public string PlayerName { get; set; }
    [ProtoMember(4)] public string Flag { get; set; }
    [ProtoMember(5)] public float Time { get; set; }
    [ProtoMember(6)] public int TimeRanking { get; set; }
}

/// <summary>
/// The skill leaderboard. It is shaped like BestRaceTimes but has no race id, and TheRestRangeStart
/// plays the same role.
/// </summary>
[ProtoContract]
public class SkillRankings
{
    public SkillRankings()
    {
        Top3 = new List<SkillRankingsItem>();
        TheRest = new List<SkillRankingsItem>();
    }

    [ProtoMember(1)] public List<SkillRankingsItem> Top3 { get; set; }
    [ProtoMember(2)] public List<SkillRankingsItem> TheRest { get; set; }
    [ProtoMember(3)] public int TheRestRangeStart { get; set; }
}

[ProtoContract]
public class SkillRankingsItem
{
    /// <summary>
    /// Sets the -1 that matches the DefaultValue on SkillRating, as CareerData and PlayerData do
    /// for their ratings.
    /// </summary>
    public SkillRankingsItem()
    {
        SkillRating = -1;
    }

    [ProtoMember(1)] public string PlayerId { get; set; }
    [ProtoMember(2)] public string PlayerName { get; set; }
    [ProtoMember(3)] public string Flag { get; set; }
    [ProtoMember(4)][System.ComponentModel.DefaultValue(-1)] public float SkillRating { get; set; }
    [ProtoMember(5)] public int SkillRanking { get; set; }
}

[ProtoContract]
public class DriverRankings
{
    public DriverRankings()
    {
        Top3 = new List<DriverRankingsItem>();
        TheRest = new List<DriverRankingsItem>();
    }

    [ProtoMember(1)] public List<DriverRankingsItem> Top3 { get; set; }
    [ProtoMember(2)] public List<DriverRankingsItem> TheRest { get; set; }
    [ProtoMember(3)] public int TheRestRangeStart { get; set; }
}

/// <summary>
/// DriverPoints has no DefaultValue, so 0 is the value that stays off the wire, unlike SkillRating
/// in SkillRankingsItem.
/// </summary>
[ProtoContract]
public class DriverRankingsItem
{
    [ProtoMember(1)] public string PlayerId { get; set; }
    [ProtoMember(2)] public string PlayerName { get; set; }
    [ProtoMember(3)] public string Flag { get; set; }
    [ProtoMember(4)] public float DriverPoints { get; set; }
    [ProtoMember(5)] public int DriverRanking { get; set; }
}

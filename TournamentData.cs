/*
 * Serializable types for cups and the career map. TournamentParameters and CareerMapDecoration are
 * the map's nodes and link to each other through the string ids in Parents and Children.
 * TournamentData, TournamentSaved and TournamentParticipant record a cup being raced. TeamData,
 * TeamMember and TeamCupData hold a team and its cup map. Most links are id strings such as
 * RaceIds, RaceDataIds and the keys of TeamCupResults and CupEvents; TournamentData instead embeds
 * its TournamentParameters and PlayerData whole. Every constructor allocates its collections, so
 * none starts null.
 */
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// A cup: its races, price and prize, and its node in the career map.
/// </summary>
[ProtoContract]
public class TournamentParameters : CareerNode
{
    /// <summary>
    /// Races and RaceIds are separate lists. TournamentInfo lists a cup through RaceIds, looking
    /// each id up, so a cup with an empty RaceIds shows no races even when Races holds some.
    /// </summary>
    public TournamentParameters()
    {
        Races = new List<RaceParameters>();
        Parents = new List<string>();
        Children = new List<string>();
        RaceIds = new List<string>();
    }

    [ProtoMember(1)] public string Id { get; set; }
    [ProtoMember(2)] public string Name { get; set; }
    [ProtoMember(3)] public int RequiredXP { get; set; }
    [ProtoMember(4)] public List<RaceParameters> Races { get; set; }
    [ProtoMember(5)] public int Difficulty { get; set; }
    [ProtoMember(6)] public int Price { get; set; }
    [ProtoMember(7)] public int Prize { get; set; }
    [ProtoMember(8)] public bool IsTeamEvent { get; set; }
    /// <summary>
    /// Parents and Children hold neighbour node ids, whether cups or decorations. Moving along the
    /// graph means looking an id up, not following a reference.
    /// </summary>
    [ProtoMember(9)] public List<string> Parents { get; set; }
    [ProtoMember(10)] public List<string> Children { get; set; }
    [ProtoMember(11)] public Data_Vector3 PositionInGraph { get; set; }
    [ProtoMember(12)] public string CareerIndex { get; set; }
    [ProtoMember(13)] public List<string> RaceIds { get; set; }
}

/// <summary>
/// A decoration placed in the career map, linked into the graph like a cup node.
/// </summary>
[ProtoContract]
public class CareerMapDecoration : CareerNode
{
    public CareerMapDecoration()
    {
        Parents = new List<string>();
        Children = new List<string>();
    }

    /// <summary>
    /// The tags restart at 1 and differ from TournamentParameters' for the same kinds of property:
    /// Parents is 2 here and 9 there. Data stored for one class therefore does not read as the
    /// other.
    /// </summary>
    [ProtoMember(1)] public string Id { get; set; }
    [ProtoMember(2)] public List<string> Parents { get; set; }
    [ProtoMember(3)] public List<string> Children { get; set; }
    [ProtoMember(4)] public Data_Vector3 PositionInGraph { get; set; }
    [ProtoMember(5)] public string ResourceName { get; set; }
    [ProtoMember(6)] public Data_Vector3 RotationInGraph { get; set; }
}

/// <summary>
/// One participant's run through a cup: the cup, the player, the score and the replays raced.
/// </summary>
[ProtoContract]
public class TournamentData
{
    /// <summary>
    /// Only RaceDataIds needs allocating. Parameters and PlayerData start null until set.
    /// </summary>
    public TournamentData()
    {
        RaceDataIds = new List<string>();
    }

    /// <summary>
    /// Tags 2, 5 and 6 are unused here. Giving one to a new property would read any stored value
    /// under that number into it.
    /// </summary>
    [ProtoMember(1)] public TournamentParameters Parameters { get; set; }
    [ProtoMember(3)] public int Score { get; set; }
    [ProtoMember(4)] public int Position { get; set; }
    [ProtoMember(7)] public List<string> RaceDataIds { get; set; }
    [ProtoMember(8)] public PlayerData PlayerData { get; set; }
}

/// <summary>
/// A cup in progress, saved so that it can be resumed.
/// </summary>
[ProtoContract]
public class TournamentSaved
{
    public TournamentSaved()
    {
        // ParticipantStates holds each participant's running scores, and Participants each
        // participant's full TournamentData. Nothing in this class ties the orders of the two
        // lists together.
        ParticipantStates = new List<TournamentParticipant>();
        Participants = new List<TournamentData>();
        WarmUpsAvailable = new List<int>();
    }

    [ProtoMember(1)] public TournamentData TournamentData { get; set; }
    [ProtoMember(2)] public List<TournamentParticipant> ParticipantStates { get; set; }
    [ProtoMember(3)] public List<TournamentData> Participants { get; set; }
    [ProtoMember(4)] public bool IsParticipantsReady { get; set; }
    [ProtoMember(5)] public List<int> WarmUpsAvailable { get; set; }
}

/// <summary>
/// One participant's standing in a saved cup. It has no collections and needs no constructor.
/// </summary>
[ProtoContract]
public class TournamentParticipant
{
    [ProtoMember(1)] public string Id { get; set; }
    [ProtoMember(2)] public string Name { get; set; }
    [ProtoMember(3)] public string Flag { get; set; }
    /// <summary>
    /// CumulativeScore is kept beside LatestRacePoints, so the last race's share stays readable
    /// after it has been added in.
    /// </summary>
    [ProtoMember(4)] public int CumulativeScore { get; set; }
    [ProtoMember(5)] public int LatestRacePoints { get; set; }
}

/// <summary>
/// A player's best finish in a cup.
/// </summary>
[ProtoContract]
public class TournamentResults
{
    [ProtoMember(1)] public string TournamentId { get; set; }
    [ProtoMember(2)] public string PlayerId { get; set; }
    [ProtoMember(3)] public int BestFinish { get; set; }
}

/// <summary>
/// A team with its members, its XP and its results per cup. SharedTickets is a single count held on
/// the team, not on each member.
/// </summary>
[ProtoContract]
public class TeamData
{
    public TeamData()
    {
        // Both collections start empty, so a team with no members or results never holds null.
        Members = new List<TeamMember>();
        TeamCupResults = new Dictionary<string, TournamentResults>();
    }

    [ProtoMember(1)] public string TeamId { get; set; }
    [ProtoMember(2)] public string TeamName { get; set; }
    [ProtoMember(3)] public int XP { get; set; }
    [ProtoMember(4)] public List<TeamMember> Members { get; set; }
    [ProtoMember(5)] public Dictionary<string, TournamentResults> TeamCupResults { get; set; }
    [ProtoMember(6)] public int SharedTickets { get; set; }
}

[ProtoContract]
public class TeamMember
{
    /// <summary>
    /// A member refers to its player by PlayerId and has no link back to its TeamData.
    /// </summary>
    [ProtoMember(1)] public string PlayerId { get; set; }
    [ProtoMember(2)] public string PlayerName { get; set; }
    [ProtoMember(3)] public string Flag { get; set; }
    [ProtoMember(4)] public int TeamXP { get; set; }
}

/// <summary>
/// The cup map: its cups by career index, and its decorations.
/// </summary>
[ProtoContract]
public class TeamCupData
{
    public TeamCupData()
    {
        // CupEvents and MapDecorations start empty, so a team cup with no nodes yields empty
        // collections.
        CupEvents = new Dictionary<string, TournamentParameters>();
        MapDecorations = new List<CareerMapDecoration>();
    }

    [ProtoMember(1)] public string TeamCupId { get; set; }
    [ProtoMember(2)] public string TeamCupName { get; set; }
    [ProtoMember(3)] public int Level { get; set; }
    [ProtoMember(4)] public Dictionary<string, TournamentParameters> CupEvents { get; set; }
    [ProtoMember(5)] public List<CareerMapDecoration> MapDecorations { get; set; }
}

using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Protobuf message exchanged in both directions; MessageType picks which of the optional fields
/// below are meaningful, the rest stay at their defaults.
/// </summary>
[ProtoContract]
public class VMessage
{
    /// <summary>
    /// Message type codes are sent on the wire as MessageType, so existing values must never be
    /// renumbered or reused.
    /// </summary>
    public const uint MT_HANDSHAKE = 0;
    public const uint MT_GET_GHOSTS = 1;
    public const uint MT_STORE_GHOSTS = 2;
    public const uint MT_STORE_CAREER = 3;
    public const uint MT_GET_BESTRACETIMES = 4;
    public const uint MT_GET_SKILLRANKINGS = 5;
    public const uint MT_GET_RACERECORD = 6;
    public const uint MT_GET_CAREER = 7;
    public const uint MT_GET_GEOIPFLAG = 8;
    public const uint MT_GET_TOURNAMENT = 9;
    public const uint MT_GET_GHOSTS_WITH_REPLAY_IDS = 10; // public for tools
    public const uint MT_STORE_TOURNAMENTS = 11;
    public const uint MT_GET_BESTTIMERANKING = 12;
    public const uint MT_GET_SKILLRANKING = 13;
    public const uint MT_GET_FRIENDS_WITH_FB_IDS = 14;
    public const uint MT_STORE_RACE_RECORD = 15;
    public const uint MT_GET_FRIENDSBESTRACETIMES = 16;
    public const uint MT_GET_FRIENDSSKILLRANKINGS = 17;
    public const uint MT_GET_REFERENCERACES = 18;
    public const uint MT_GET_CHALLENGERACES = 19;
    public const uint MT_GET_PARAMETERS = 20;
    public const uint MT_GET_DRIVERRANKINGS = 21;
    public const uint MT_GET_DRIVERRANKING = 22;
    public const uint MT_GET_FRIENDSDRIVERRANKINGS = 23;

    /// <summary>
    /// Filter codes go by tens per scope, with the ones digit picking the period: 0 for all-time, 1
    /// for daily. FILTER_FRIENDS_DAILY is 20 + 1 = 21.
    /// </summary>
    public const uint FILTER_GLOBAL_ALLTIME = 0;
    public const uint FILTER_GLOBAL_DAILY = 1;
    public const uint FILTER_LOCAL_ALLTIME = 10;
    public const uint FILTER_LOCAL_DAILY = 11;
    public const uint FILTER_FRIENDS_ALLTIME = 20;
    public const uint FILTER_FRIENDS_DAILY = 21;

    /// <summary>
    /// The lists are created here so a message that arrives without these fields still exposes
    /// empty lists instead of null. SkillRating starts at its wire default, -1, so a -1 that is
    /// not written reads back as -1.
    /// </summary>
    public VMessage()
    {
        RaceData = new List<RaceData>();
        TournamentData = new List<TournamentData>();
        SkillRating = -1;
    }

    // common data
    
    [ProtoMember(1)] public uint MessageType { get; set; }
    /// <summary>
    /// The enum is serialized by its numeric value, so reordering ResponseCode changes the meaning
    /// of stored or in-flight messages.
    /// </summary>
    [ProtoMember(2)] public ResponseCode ResponseCode { get; set; }
    [ProtoMember(3)] public int MessageNumber { get; set; }
    [ProtoMember(4)] public long Session { get; set; }            // Only used with MT_HANDSHAKE (retained)
    /// <summary>
    /// Member numbers are the wire contract: tag 6 is absent and existing tags must keep their
    /// numbers and types.
    /// </summary>
    [ProtoMember(5)] public int[] Version { get; set; }           // Only used with MT_HANDSHAKE (duplicated in RaceData)
    [ProtoMember(7)] public string ClientId { get; set; }        // Only used in MT_HANDSHAKE
    [ProtoMember(8)] public string GlobalId { get; set; }         // Duplicated in RaceData
    [ProtoMember(9)] public string CounterId { get; set; }        // Duplicated in RaceData
    [ProtoMember(10)] public string RaceId { get; set; }          // Only used in MT_GET_REPLAY
    [ProtoMember(11)]
    public List<RaceData> RaceData { get; set; }    // Only used in MT_GET_REPLAY (retained), MT_GET_SPEEDSTER, MT_GET_GHOST and MT_GET_OPPONENT
    [ProtoMember(12)] public BestRaceTimes BestRaceTimes { get; set; }      // Only used in MT_GET_BESTRACETIMES
    [ProtoMember(13)] public SkillRankings SkillRankings { get; set; }      // Only used in MT_GET_SKILLRANKINGS
    [ProtoMember(14)] public CareerData CareerData { get; set; }    // Only used in MT_GET_CAREER and MT_STORE_CAREER
    [ProtoMember(15)] public float PersonalBest { get; set; }     // public for replay tool
    /// <summary>
    /// DefaultValue tells protobuf-net that -1 is the default to skip when writing; the constructor
    /// starts the property at -1 to match.
    /// </summary>
    [ProtoMember(16)][System.ComponentModel.DefaultValue(-1)] public float SkillRating { get; set; }   // public for replay tool -- Only used for REPLAY_CONVERSION_REQUEST
    [ProtoMember(17)] public BestRaceTimesItem RaceRecord { get; set; }     // Only used in RACE_RECORD_REQUEST
    [ProtoMember(18)] public string GeoIpFlag { get; set; }       // Only used in MT_GET_GEOIPFLAG

    // Used by the ReplayArchiver only
    [ProtoMember(19)] public List<string> RaceDataIds { get; set; }  // only for MT_GET_GHOSTS_WITH_REPLAY_IDS
    [ProtoMember(20)] public List<TournamentData> TournamentData { get; set; }
    [ProtoMember(21)] public string TournamentId { get; set; }

    // used by the ghost viewer
    [ProtoMember(22)] public int Ranking { get; set; }  // only used for MT_GET_BESTTIMERANKING or to deliver MT_STORE_GHOSTS result
    [ProtoMember(23)] public List<string> GenericIds { get; set; }  // only used for MT_GET_GHOSTS_WITH_REPLAY_IDS
    [ProtoMember(24)] public List<CareerData> CareerList { get; set; }
    [ProtoMember(25)] public uint Filter { get; set; }  // filter for MT_GET_X_TIMES / MT_GET_X_SKILLRANIN
    [ProtoMember(26)] public int Difficulty { get; set; }  // MT_TOURNAMENT_REQUEST
    [ProtoMember(27)] public uint ChallengeLength { get; set; }  // MT_GET_CHALLENGERACES
    [ProtoMember(28)] public long PlayerSession { get; set; }  // MT_GHOST_RESULT
    [ProtoMember(29)] public ScoringParameters ScoringParameters { get; set; }
    [ProtoMember(30)] public List<PlanetParameters> PlanetParameters { get; set; }
    [ProtoMember(31)] public string Platform { get; set; }  // used for debugging purposes
    [ProtoMember(32)] public float DriverPoints { get; set; }
    [ProtoMember(33)] public DriverRankings DriverRankings { get; set; }
}

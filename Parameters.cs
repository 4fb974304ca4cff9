/*
 * Serializable data for planets, their tracks and the scoring numbers. Each property carries a
 * fixed ProtoMember tag, and that tag is its identity in stored data, so a tag must never be
 * renumbered or given to another property. protobuf-net builds objects through the parameterless
 * constructor by default, so every constructor allocates the class's collections. A collection
 * absent from the data therefore comes back empty rather than null. The id constructors set one
 * string as both Id and ResourceUrl.
 */
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// A planet and its tracks. The id constructor makes a planet whose scene is named after its id.
/// </summary>
[ProtoContract]
public class PlanetParameters
{
    public PlanetParameters()
    {
        // An empty list rather than null, so code such as Find(p => p.Tracks.Exists(...)) can walk
        // every planet without a null check.
        Tracks = new List<TrackParameters>();
    }

    /// <summary>
    /// Chains to this() so Tracks exists before the id is set. For example, new
    /// PlanetParameters("p1") has Id and ResourceUrl both "p1", Name null and no tracks.
    /// </summary>
    public PlanetParameters(string id) : this()
    {
        Id = id;
        ResourceUrl = id;
    }

    /// <summary>
    /// Tags 1 to 4 are the stored field numbers. Changing one reads data written under the old
    /// number into a different property, or skips it.
    /// </summary>
    [ProtoMember(1)] public string Id { get; set; }
    [ProtoMember(2)] public string Name { get; set; }
    [ProtoMember(3)] public string ResourceUrl { get; set; }
    [ProtoMember(4)] public List<TrackParameters> Tracks { get; set; }
}

/// <summary>
/// A track of a planet. The id constructor makes a track whose scene is named after its id.
/// </summary>
[ProtoContract]
public class TrackParameters
{
    /// <summary>
    /// Left empty because a track has no collections to allocate. Every property keeps its default:
    /// strings null and SupportMultiLap false.
    /// </summary>
    public TrackParameters()
    {
    }

    /// <summary>
    /// Does not chain to this(), since that constructor does nothing. Name stays null and
    /// SupportMultiLap stays false until set.
    /// </summary>
    public TrackParameters(string id)
    {
        Id = id;
        ResourceUrl = id;
    }

    [ProtoMember(1)] public string Id { get; set; }
    [ProtoMember(2)] public string Name { get; set; }
    [ProtoMember(3)] public string ResourceUrl { get; set; }
    [ProtoMember(4)] public bool SupportMultiLap { get; set; }
}

/// <summary>
/// The scoring rules' numbers: XP levels, rewards, prices, ratings and timings.
/// </summary>
[ProtoContract]
public class ScoringParameters
{
    /// <summary>
    /// All five collections start empty, so a scoring set stored without any of them still gives
    /// empty lists and dictionaries.
    /// </summary>
    public ScoringParameters()
    {
        XpLevelLimits = new List<int>();
        TimeToRatingMap = new List<Data_Vector3>();
        RacePrices = new Dictionary<string, int>();
        PlanetPrices = new Dictionary<string, int>();
        IAPBundles = new Dictionary<string, int>();
    }

    /// <summary>
    /// Tags run without a gap from 1 to 51, so a new setting takes a number above 51.
    /// </summary>
    [ProtoMember(1)] public List<int> XpLevelLimits { get; set; }
    [ProtoMember(2)] public float PracticeXpMultiplier { get; set; }
    [ProtoMember(3)] public float CheckpointPositionXpFactor { get; set; }
    [ProtoMember(4)] public float FinishPositionXpFactor { get; set; }
    [ProtoMember(5)] public float NoDamageXpFactor { get; set; }
    /// <summary>
    /// Names ending in _a and _b, or _a, _b and _c, are coefficients kept as separate floats. This
    /// class only stores them.
    /// </summary>
    [ProtoMember(6)] public float LinearDistanceToPrice_a { get; set; }
    [ProtoMember(7)] public float LinearDistanceToPrice_b { get; set; }
    [ProtoMember(8)] public float DistanceUnitScale { get; set; }
    [ProtoMember(9)] public float LinearDistanceToReward_a { get; set; }
    [ProtoMember(10)] public float LinearDistanceToReward_b { get; set; }
    [ProtoMember(11)] public int WelcomeBackIntervalInS { get; set; }
    [ProtoMember(12)] public int WelcomeBackRefillFactor { get; set; }
    [ProtoMember(13)] public float QuadXpToRacePrice_a { get; set; }
    [ProtoMember(14)] public float QuadXpToRacePrice_b { get; set; }
    [ProtoMember(15)] public float QuadXpToRacePrice_c { get; set; }
    [ProtoMember(16)] public float LinearXpToRaceRewardFactor_a { get; set; }
    [ProtoMember(17)] public float LinearXpToRaceRewardFactor_b { get; set; }
    [ProtoMember(18)] public float LinearXpToPracticeReward_a { get; set; }
    [ProtoMember(19)] public float LinearXpToPracticeReward_b { get; set; }
    [ProtoMember(20)] public float LinearLevelUpReward_a { get; set; }
    [ProtoMember(21)] public float LinearLevelUpReward_b { get; set; }
    [ProtoMember(22)] public float QuickRacePriceExtra { get; set; }
    [ProtoMember(23)] public List<Data_Vector3> TimeToRatingMap { get; set; }
    /// <summary>
    /// RacePrices, PlanetPrices and IAPBundles map a string key to an int. A key with no entry has
    /// no value, so readers must handle an absent id.
    /// </summary>
    [ProtoMember(24)] public Dictionary<string, int> RacePrices { get; set; }
    [ProtoMember(25)] public Dictionary<string, int> PlanetPrices { get; set; }
    [ProtoMember(26)] public float LinearRaceOrderToRacePrice_a { get; set; }
    [ProtoMember(27)] public float LinearRaceOrderToRacePrice_b { get; set; }
    /// <summary>
    /// The interval and span settings in seconds are long, while WelcomeBackIntervalInS is int.
    /// </summary>
    [ProtoMember(28)] public long DailyChallengeIntervalInS { get; set; }
    [ProtoMember(29)] public float LinearXpToDailyChallengeRaceRewardFactor_a { get; set; }
    [ProtoMember(30)] public float LinearXpToDailyChallengeRaceRewardFactor_b { get; set; }
    [ProtoMember(31)] public long DailyChallengeTimeSpanInS { get; set; }
    [ProtoMember(32)] public long InterstitialIntervalInS { get; set; }
    [ProtoMember(33)] public float HardHitThreshold { get; set; }
    [ProtoMember(34)] public Dictionary<string, int> IAPBundles { get; set; }
    [ProtoMember(35)] public float VideoAdRewardMultiplier { get; set; }
    [ProtoMember(36)] public bool SortVideoFirst { get; set; }
    [ProtoMember(37)] public bool SortIAPAsceding { get; set; }
    [ProtoMember(38)] public float FreeRacesOrderLimit { get; set; }
    [ProtoMember(39)] public float LinearChallengeRewardRelativeFinishFactor_a { get; set; }
    [ProtoMember(40)] public float LinearChallengeRewardRelativeFinishFactor_b { get; set; }
    [ProtoMember(41)] public float LinearRaceRewardRelativeFinishFactor_a { get; set; }
    [ProtoMember(42)] public float LinearRaceRewardRelativeFinishFactor_b { get; set; }
    [ProtoMember(43)] public float LinearCupRewardRelativeFinishFactor_a { get; set; }
    [ProtoMember(44)] public float LinearCupRewardRelativeFinishFactor_b { get; set; }
    [ProtoMember(45)] public bool ShowBannerAds { get; set; }
    [ProtoMember(46)] public string FeaturedRace { get; set; }
    [ProtoMember(47)] public float LinearFinishingPosToDriverPoints_a { get; set; }
    [ProtoMember(48)] public float LinearFinishingPosToDriverPoints_b { get; set; }
    [ProtoMember(49)] public float LinearRatingToDriverPointsFactor_a { get; set; }
    [ProtoMember(50)] public float LinearRatingToDriverPointsFactor_b { get; set; }
    [ProtoMember(51)] public int CareerUnlockXPLevel { get; set; }
}

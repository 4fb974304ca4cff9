/*
 * Central scoring rules: a lazily created singleton holds one ScoringParameters set and turns it
 * into XP, credit, price and level values. On construction it subscribes to checkpoint
 * notifications and loads parameters, preferring the cached server copy and falling back to the
 * bundled resource. Update swaps in server data, notifies listeners and caches it for the next
 * start. Checkpoint events become CareerXP reward notifications. The static getters all go through
 * Instance, so the first call of any of them builds the singleton and loads the parameters.
 */
using System.Collections.Generic;
using UnityEngine;

//! scoring rules (e.g. rewards such as credits and XP earned, prices, levels, etc.)
public class Scoring {
    /// <summary>
    /// Listeners invoked by Update after new server parameters have replaced the current set.
    /// </summary>
    public static OnParametersUpdated ParametersUpdated;
    /// <summary>
    /// Set only by Update, so false means the parameters in use came from the cache file or the
    /// bundled resource.
    /// </summary>
    public bool OnlineParamsUpdated = false;
    public delegate void OnParametersUpdated();
    ScoringParameters m_params = null;
    static Scoring s_instance = null;

    /// <summary>
    /// Private, so Instance is the only way to construct it; the subscription is made once, when
    /// the singleton is first created.
    /// </summary>
    Scoring() {
        NotificationCentre.Subscribe(Notification.Types.Checkpoint, CheckpointCompleted);
        OfflineParamsInit();
    }

    public static Scoring Instance {
        get {
            if (s_instance == null) {
                s_instance = new Scoring();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// A null argument is only logged and the current parameters stay in use. On success, listeners
    /// run before the data is written to Scoring_online.bytes, which OfflineParamsInit reads first
    /// on the next start.
    /// </summary>
    public void Update(ScoringParameters data) {
        if (data != null) {
            m_params = data;
            OnlineParamsUpdated = true;
            if (ParametersUpdated != null)
                ParametersUpdated();
            ObjectReadWriter.SerializeObject(data, StorageLocator.InternalDataPath() + "/" + "Scoring_online.bytes");
        } else {
            Debug.Log("Could not fetch scoring parameters from server!");
        }
    }
    /// <summary>
    /// The cached online copy wins over the preinstalled resource, so the last server parameters
    /// survive a restart without a connection.
    /// </summary>
    void OfflineParamsInit() {
        m_params = ObjectReadWriter.ReadFile<ScoringParameters>(
            StorageLocator.InternalDataPath() + "/" + "Scoring_online.bytes");
        if (m_params == null) {
            TextAsset paramFile = Resources.Load<TextAsset>("PreInstalledData/Scoring");
            m_params = ObjectReadWriter.DeserializeObject<ScoringParameters>(paramFile.bytes);
        }
    }
    //! creates and initializes a set of parameters
#pragma warning disable 0168
    ScoringParameters HackCreateParams() {
        // Builds a full parameter set from literal values and writes it to Scoring.bytes, a
        // different file from the Scoring_online.bytes that OfflineParamsInit reads.
        ScoringParameters pm = new ScoringParameters();
        InitXpLimits(pm);
        HackInitPlanetPrices(pm);
        pm.PracticeXpMultiplier = 0.1f;
        pm.CheckpointPositionXpFactor = 2f;
        pm.FinishPositionXpFactor = 10f;
        pm.NoDamageXpFactor = 10f;
        pm.LinearDistanceToPrice_a = 2f;
        pm.LinearDistanceToPrice_b = 80;
        pm.DistanceUnitScale = 148;
        pm.LinearDistanceToReward_a = 0.03f;
        pm.LinearDistanceToReward_b = 0.6f;
        pm.WelcomeBackIntervalInS = 24 * 3600;
        pm.WelcomeBackRefillFactor = 10;
        pm.QuadXpToRacePrice_a = 0.6f;
        pm.QuadXpToRacePrice_b = 0f;
        pm.QuadXpToRacePrice_c = 29;
        pm.QuickRacePriceExtra = 1.1f;
        pm.LinearRaceOrderToRacePrice_a = 300;
        pm.LinearRaceOrderToRacePrice_b = 1000;
        pm.LinearXpToRaceRewardFactor_a = 20;
        pm.LinearXpToRaceRewardFactor_b = 200;
        pm.LinearXpToPracticeReward_a = 7;
        pm.LinearXpToPracticeReward_b = 23;
        pm.LinearLevelUpReward_a = 100;
        pm.LinearLevelUpReward_b = 500;
        // Two time-to-rating points used by GetInitialRating: below 41 the rating is 4000, from 50
        // on it is 1000, linear in between.
        pm.TimeToRatingMap.Add((Data_Vector3)new Vector3(41,4000));
        pm.TimeToRatingMap.Add((Data_Vector3)new Vector3(50,1000));
        pm.DailyChallengeIntervalInS = 3600*24;
        pm.DailyChallengeTimeSpanInS = 3600*24*7;
        pm.LinearXpToDailyChallengeRaceRewardFactor_a = 60;
        pm.LinearXpToDailyChallengeRaceRewardFactor_b = 400;
        pm.InterstitialIntervalInS = 4*60;
        pm.HardHitThreshold = 12;
        ObjectReadWriter.SerializeObject(pm, StorageLocator.InternalDataPath() + "/" + "Scoring.bytes");
        return pm;
    }
#pragma warning restore 0168
    /// <summary>
    /// Each new limit adds 1.4 times the previous gap to the last limit: 0, 2000, 4800, 8720, and
    /// so on. The loop adds 29 values, giving 31 limits in all.
    /// </summary>
    void InitXpLimits(ScoringParameters to) {
        to.XpLevelLimits.Add(0);
        to.XpLevelLimits.Add(2000);
        for (int i = 1; i < 30; ++i) {
            int xp = (int)((to.XpLevelLimits[i] - to.XpLevelLimits[i - 1]) * 1.4f + to.XpLevelLimits[i]);
            to.XpLevelLimits.Add(xp);
        }
    }
    void HackInitPlanetPrices(ScoringParameters to) {
        to.PlanetPrices.Add("flatPlanet", 0);
        to.PlanetPrices.Add("SmallPopcorn", 2000);
        to.PlanetPrices.Add("PlanetSwamp", 5000);
        to.PlanetPrices.Add("GrassyPeanut", 6000);
        to.PlanetPrices.Add("PlanetDoughnut", 7000);
        to.PlanetPrices.Add("PlanetPopcornVC", 8000);
        to.PlanetPrices.Add("Planet67P", 9000);
        to.PlanetPrices.Add("Planet_C64", 100);
        to.PlanetPrices.Add("PlanetAmethyst", 100);
        to.PlanetPrices.Add("Tooth", 100);
        to.PlanetPrices.Add("PlanetCubeWorld", 90000);
        to.PlanetPrices.Add("TestCapsule", 90000);
        to.PlanetPrices.Add("PlanetHome", 100);
    }
    void HackInitTrackPrices(ScoringParameters to) {
    }

    /// <summary>
    /// Every checkpoint grants position XP, factor times the number of racers behind the player;
    /// the last checkpoint also grants finishing and clean-driving XP. Example: factor 2, 8 racers,
    /// 3rd place gives 2*5 = 10 XP, or 1 XP in practice with multiplier 0.1.
    /// </summary>
    void CheckpointCompleted(object eventData) {
        CheckpointEvent ce = (CheckpointEvent)eventData;
            float practiceMultiplier = ce.IsOfficial ? 1.0f : m_params.PracticeXpMultiplier;
            float playerLevelFactor = XpLevelBasedMultiplier(ce.PlayerXpLevel);
            float xp = m_params.CheckpointPositionXpFactor * (ce.TotalRacers - ce.Position) * playerLevelFactor;
            RewardWithCareerXP(Mathf.RoundToInt(xp * practiceMultiplier), "position");
            if (ce.CheckpointNumber == ce.TotalCheckpoints) {
                xp = m_params.FinishPositionXpFactor * (ce.TotalRacers - ce.Position) * playerLevelFactor;
                RewardWithCareerXP(Mathf.RoundToInt(xp * practiceMultiplier), "finishing");
                // Damage of 3 gives no clean-driving XP; with factor 10, zero damage gives 30.
                xp = m_params.NoDamageXpFactor * (3 - ce.DamageAmount) * playerLevelFactor;
                RewardWithCareerXP(Mathf.RoundToInt(xp * practiceMultiplier), "clean driving");
            }
    }
    float XpLevelBasedMultiplier(int xpLevel) {
        return 1.0f;
    }
    /// <summary>
    /// Sends a Reward notification; whoever handles it applies the XP.
    /// </summary>
    void RewardWithCareerXP(int amount, string reason) {
        RewardEvent reward = new RewardEvent();
        reward.RewardWith = RewardEvent.RewardType.CareerXP;
        reward.RewardAmount = amount;
        reward.RewardReason = reason;
        NotificationCentre.Send(Notification.Types.Reward, reward);
    }

    ///
    ///  The static methods listed after this allow other code
    ///  to easily access parameters stored in this class
    ///

    public static string GetFeaturedRace() {
        return Instance.m_params.FeaturedRace;
    }

    public static float GetHardHitThreshold() {
        return Instance.m_params.HardHitThreshold;
    }
    public static long GetInterstitialIntervalInS() {
        return Instance.m_params.InterstitialIntervalInS;
    }
    public static long GetDailyChallengeIntervalInS() {
        return Instance.m_params.DailyChallengeIntervalInS;
    }
    public static long GetDailyChallengeTimeSpanInS() {
        return Instance.m_params.DailyChallengeTimeSpanInS;
    }
    public static int GetDailyChallengePrice(RaceParameters race, int xpLevel) {
        // Priced at 30% of the reward for ranking 1 of 1, where the relative result is 0, so only
        // the _b finish factor applies.
        return Mathf.RoundToInt(0.3f * GetDailyChallengeReward(1, 1, xpLevel));
    }
    /// <summary>
    /// Base reward rounds a*xpLevel+b (60*5+400 = 700 with HackCreateParams values). Ranking maps
    /// to 0 for first and 1 for last; a single participant counts as first. The resulting
    /// multiplier is clamped at 0 before scaling the base.
    /// </summary>
    public static int GetDailyChallengeReward(int ranking, int total, int xpLevel) {
        int baseReward = Mathf.RoundToInt(
            Instance.m_params.LinearXpToDailyChallengeRaceRewardFactor_a * xpLevel +
            Instance.m_params.LinearXpToDailyChallengeRaceRewardFactor_b);
        float relativeResult = 0;
        if (total > 1)
            relativeResult = (ranking - 1) / (total - 1.0f);
        float reward = Instance.m_params.LinearChallengeRewardRelativeFinishFactor_a * relativeResult +
                       Instance.m_params.LinearChallengeRewardRelativeFinishFactor_b;
        if (reward < 0) {
            reward = 0;
        }
        return Mathf.RoundToInt(baseReward * reward);
    }

    /// <summary>
    /// Piecewise-linear lookup over TimeToRatingMap, which needs at least one entry and ascending
    /// X. Times outside the range take the first or last Y. Example with (41,4000),(50,1000): time
    /// 45.5 gives t = 0.5 and rating 2500.
    /// </summary>
    public static float GetInitialRating(float time) {
        List<Data_Vector3> ratings = Instance.m_params.TimeToRatingMap;
        if (time < ratings[0].X) {
            return ratings[0].Y;
        }
        for (int i = 1; i < ratings.Count; i++) {
            if (time < ratings[i].X) {
                float t = (time - ratings[i-1].X)/(ratings[i].X-ratings[i-1].X);
                return t * (ratings[i].Y - ratings[i-1].Y) + ratings[i-1].Y;
            }
        }
        return ratings[ratings.Count-1].Y;
    }

    /// Distribute prices among hidden tiers.
    public static void InitRacePrices(List<RaceParameters> sortedByXp) {
        int counter = 0;
        List<string> planetIds = new List<string>();
        foreach (RaceParameters race in sortedByXp) {
            if (!planetIds.Contains(race.PlanetId)) {
                Instance.m_params.RacePrices.Add(race.Id, 0);
                planetIds.Add(race.PlanetId);
            } else {
                int price = Mathf.RoundToInt(
                    Instance.m_params.LinearRaceOrderToRacePrice_a * counter +
                    Instance.m_params.LinearRaceOrderToRacePrice_b);
                Instance.m_params.RacePrices.Add(race.Id, price);
            }
            counter++;
        }
    }

    /// Use this only if you want the actual race price.
    public static int RacePrice(RaceParameters race) {
        // Computed from RaceOrder alone; it does not read the RacePrices table that InitRacePrices
        // fills.
        if (race.RaceOrder <= Instance.m_params.FreeRacesOrderLimit)
            return 0;
        return Mathf.RoundToInt(
            Instance.m_params.LinearRaceOrderToRacePrice_a * race.RaceOrder +
            Instance.m_params.LinearRaceOrderToRacePrice_b);
    }
    /// <summary>
    /// Unknown planet ids cost nothing.
    /// </summary>
    public static int PlanetPrice(string planetId) {
        if (Instance.m_params.PlanetPrices.ContainsKey(planetId))
            return Instance.m_params.PlanetPrices[planetId];
        else
            return 0;
    }
    /// <summary>
    /// Price is linear in the node index. Example: X = 296, scale 148 gives index 2 and price
    /// 2*2+80 = 84.
    /// </summary>
    public static int NodePrice(TournamentParameters tp) {
        return Mathf.RoundToInt(
            Instance.m_params.LinearDistanceToPrice_a * DistanceToNodeIndex(tp.PositionInGraph.X)
            + Instance.m_params.LinearDistanceToPrice_b);
    }
    public static int NodePrize(TournamentParameters tp) {
        return ConvertPriceToPrize(tp);
    }
    /// <summary>
    /// Scales the node price by a factor that also grows with the node index: for the index-2 node
    /// priced 84, 84*(0.03*2+0.6) = 55.44, rounded to 55.
    /// </summary>
    public static int ConvertPriceToPrize(TournamentParameters node) {
        return Mathf.RoundToInt(NodePrice(node) * (
            Instance.m_params.LinearDistanceToReward_a * DistanceToNodeIndex(node.PositionInGraph.X)
            + Instance.m_params.LinearDistanceToReward_b));
    }
    static int DistanceToNodeIndex(float distance) {
        return Mathf.RoundToInt(distance / Instance.m_params.DistanceUnitScale);
    }

    // Credit refills
    /// How long after the last Team visit before refilling credits.
    public static int GetCreditRefillIntervalInS() {
        // A fixed 30 minutes; it does not come from the parameters.
        return 30 * 60;
    }
    public static int GetCreditsRefill(int XPLevel) {
        return 100 * XPLevel;
    }

    public static bool GetShowBannerAds() {
        return Instance.m_params.ShowBannerAds;
    }

    public static int GetIAPItemCreditAmount(string itemId) {
        return Instance.m_params.IAPBundles[itemId];
    }

    public static float GetVideoAdRewardMultiplier() {
        return Instance.m_params.VideoAdRewardMultiplier;
    }


    public static bool GetSortIAPAscending() {
        return Instance.m_params.SortIAPAsceding;
    }

    public static bool GetSortVideoFirst() {
        return Instance.m_params.SortVideoFirst;
    }

    /// Career unlocking
    public static int GetCareerUnlockXPLevel() {
        return Instance.m_params.CareerUnlockXPLevel;
    }
    /// Driver points earned for a race.
    public static float GetRaceDriverPoints(RaceParameters race, float skillRating, RaceResultsSnapshot result) {
        float posFactor = Instance.m_params.LinearFinishingPosToDriverPoints_a * result.LatestPosition
            + Instance.m_params.LinearFinishingPosToDriverPoints_b;
        if (posFactor < 0) {
            posFactor = 0;
        }
        float skillFactor = Instance.m_params.LinearRatingToDriverPointsFactor_a * skillRating + Instance.m_params.LinearRatingToDriverPointsFactor_b;
        return skillFactor * posFactor;
    }
    /// <summary>
    /// Base reward is a*xpLevel+b (300 at level 5 with 20/200). It is scaled by the finish
    /// multiplier, which is clamped at 0, and by the difficulty factor.
    /// </summary>
    public static int GetQuickRaceReward(RaceParameters race, float difficultyFactor,
        RaceResultsSnapshot result, int total, int xpLevel) {
        float a = Instance.m_params.LinearXpToRaceRewardFactor_a;
        float b = Instance.m_params.LinearXpToRaceRewardFactor_b;
        float baseReward = a * xpLevel + b;
        float relativeResult = 0;
        if (total > 1)
            relativeResult = (result.LatestPosition - 1) / (total - 1.0f);
        float reward = Instance.m_params.LinearRaceRewardRelativeFinishFactor_a * relativeResult +
                       Instance.m_params.LinearRaceRewardRelativeFinishFactor_b;
        if (reward < 0) {
            reward = 0;
        }
        return Mathf.RoundToInt(baseReward * reward * difficultyFactor);
    }
    public static int GetPracticeReward(RaceParameters race, float difficultyFactor,
        RaceResultsSnapshot result, int xpLevel) {
        float a = Instance.m_params.LinearXpToPracticeReward_a;
        float b = Instance.m_params.LinearXpToPracticeReward_b;
        float baseReward = a * xpLevel + b;
        // Divides by the finishing position, so 2nd place gets half of 1st, and truncates toward
        // zero instead of rounding.
        return (int)(baseReward / result.LatestPosition * difficultyFactor);
    }

    /// <summary>
    /// Uses the node prize from ConvertPriceToPrize, scaled by the cup finish multiplier, which is
    /// clamped at 0; first place uses only the _b factor.
    /// </summary>
    public static int GetCupNodeCredits(Tournament data){
        float prize = ConvertPriceToPrize(data.Parameters);
        float relativeResult = 0;
        if (data.ParticipantCount > 1)
            relativeResult = (data.Position - 1) / (data.ParticipantCount - 1.0f);
        float reward = Instance.m_params.LinearCupRewardRelativeFinishFactor_a * relativeResult +
            Instance.m_params.LinearCupRewardRelativeFinishFactor_b;
        if (reward < 0) {
            reward = 0;
        }
        return Mathf.RoundToInt(prize * reward);
    }
    /// Gives credits on level ups.
    public static int GetLevelUpCredits(int level) {
        return Mathf.RoundToInt(
            Instance.m_params.LinearLevelUpReward_a * level + Instance.m_params.LinearLevelUpReward_b);
    }
    public static int GetTournamentCareerXP(Tournament data){
        int xp = 0;
        if(data.Position>0){
            // Both operands are int, so the division truncates before rounding: prize 55 at
            // position 2 gives 27. Positions of 0 or less give 0 XP.
            xp = Mathf.RoundToInt(ConvertPriceToPrize(data.Parameters)/ data.Position);
        }
        return xp;
    }
    public static int GetTournamentPoints(int participants, int position){
        return participants - position;
    }
    public static int GetTournamentTeamXP(TournamentParameters data, int position){
        // Index position-1 picks the share of the prize: 1st gets all of it, 3rd gets 0.81.
        float[] multiplier = new float[]{1.0f, 0.9f, 0.81f, 0.73f, 0.66f, 0.6f, 0.55f, 0.5f, 0.45f, 0.4f, 0.35f, 0.31f, 0.27f, 0.23f, 0.19f, 0.15f, 0.12f, 0.09f, 0.06f, 0.03f, 0, 0};
        // Positions of 0 or less, or 22 and above, become 21, whose multiplier is 0, so they earn
        // no team XP.
        if(position>=multiplier.GetLength(0) || position <= 0){
            position = multiplier.GetLength(0) - 1;
        }
        return (int)(data.Prize * multiplier[position - 1]);
    }

    /// <summary>
    /// Returns the index of the first threshold above XP, which is the 1-based level. Example: XP
    /// 650 stops at 1000, giving level 3, deltaToNext 350 and deltaLimit 400.
    /// </summary>
    public static int GetTeamLevel(int XP, out int deltaToNext, out int deltaLimit){
        int defaultLevel = 1;
        int[] XPLevels = new int[]{0, 300, 600, 1000, 1500, 2100, 2700, 3400, 4200, 5100, 6100, 7200, 8300, 9400, 10500, 11600, 12700, 13800, 14900, 16000};

        deltaToNext = 0;
        deltaLimit = 0;

        for(int i = 0; i < XPLevels.GetLength(0); i++){
            if(XPLevels[i] > XP){
                deltaToNext = XPLevels[i] - XP;
                deltaLimit = XPLevels[i] - XPLevels[i-1];
                return i;
            }
        }
        return defaultLevel;
    }
    /// <summary>
    /// Overload for callers that need only the level.
    /// </summary>
    public static int GetCareerLevel(int XP) {
        int unusedDeltaToNext;
        int unusedDeltaLimit;
        return GetCareerLevel(XP, out unusedDeltaToNext, out unusedDeltaLimit);
    }
    /// <summary>
    /// Same threshold search over XpLevelLimits. With the generated limits, XP 3000 stops at 4800,
    /// giving level 2, deltaToNext 1800 and deltaLimit 2800.
    /// </summary>
    public static int GetCareerLevel(int XP, out int deltaToNext, out int deltaLimit) {
        int defaultLevel = 1;
        deltaToNext = 0;
        deltaLimit = 0;
        for (int i = 0; i < Instance.m_params.XpLevelLimits.Count; i++) {
            if(Instance.m_params.XpLevelLimits[i] > XP){
                deltaToNext = Instance.m_params.XpLevelLimits[i] - XP;
                deltaLimit = Instance.m_params.XpLevelLimits[i] - Instance.m_params.XpLevelLimits[i-1];
                return i;
            }
        }
        return defaultLevel;
    }
};

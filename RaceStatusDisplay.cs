/*
 * Keeps the in-race HUD current: lap, position and gap labels are driven by events from the race
 * controller and its position tracker, while Update polls the race clock and the position between
 * checkpoints at frame intervals. OnEnable resets the labels to lap 1, position 1, an empty gap
 * and zero time, and it needs a current race to read the lap count from.
 */
using UnityEngine;

public class RaceStatusDisplay : MonoBehaviour
{
    //Labels for race status display (right top corner)
    public UILabel PositionLabel;
    public UILabel MaxPositionLabel;
    public TimeLabel GapLabel;
    public UILabel LapLabel;
    public UILabel MaxLapLabel;

    // HUD display
    public UILabel HUDPosition;
    public UILabel HUDLaps;
    /// <summary>
    /// Position is recomputed every this many frames after the first refresh; with 2, refreshes
    /// land on frames 3, 5, 7.
    /// </summary>
    public int PositionRefreshIntervalFrames;

    private int refreshCounter;
    public RaceTimeLabel RaceTimeLabel;
    private int m_racePos;

    /// <summary>
    /// The counter is compared before its reset, so the clock label updates once every
    /// TimeUpdateInterval plus one frames; with 2, that is every third frame.
    /// </summary>
    public int TimeUpdateInterval;
    private int m_timeUpdateCounter;

    // Use this for initialization
    void Start()
    {
        GameController.RaceController.CurrentLapChanged += LapChanged;
        GameController.RaceController.PositionTracker.PositionChanged += PositionChanged;
        GameController.RaceController.PositionTracker.GapChangedSeconds += GapChangedSeconds;
        GameController.RaceController.PositionTracker.GapChangedLaps += GapChangedLaps;
    }

    void OnEnable()
    {
        LapChanged(1);
        PositionChanged(1);
        GapLabel.SetEmpty();
        RaceTimeLabel.SetTime(0f);
    }

    void Update()
    {
        if (m_timeUpdateCounter++ >= TimeUpdateInterval)
        {
            m_timeUpdateCounter = 0;
            RaceTimeLabel.SetTime(GameController.RaceController.RaceClock.CurrentTime);
        }
        RefreshVehicleHUDPosition();
    }

    private void RefreshVehicleHUDPosition()
    {
        if (refreshCounter >= PositionRefreshIntervalFrames)
        {
            refreshCounter = 0;

            // Calc fresh position
            int pos = GameController.RaceController.PositionTracker.PositionBetweenCheckpoints(GameController.RaceController.RaceClock.CurrentTime);

            PositionChanged(pos);
        }
        refreshCounter++;
    }

    void LapChanged(int currentLap)
    {
        LapLabel.text = currentLap.ToString();
        MaxLapLabel.text = "/" + GameController.RaceController.CurrentRace.MaxLapCount.ToString();
        HUDLaps.text = currentLap.ToString() + "/" + GameController.RaceController.CurrentRace.MaxLapCount.ToString();
    }

    void PositionChanged(int newPos)
    {
        // m_racePos starts at 0, so the first call with a nonzero position writes the labels, and
        // repeated calls with the same position skip the update.
        if (m_racePos != newPos)
        {
            m_racePos = newPos;
            PositionLabel.text = m_racePos.ToString();
            // The total counts every ghost plus the player.
            int maxPlayer = GameController.RaceController.RaceGhostCars.Count + 1;
            MaxPositionLabel.text = "/" + maxPlayer.ToString();
            HUDPosition.text = newPos.ToString() + "/" + maxPlayer.ToString();
        }
    }

    void GapChangedSeconds(float gapInSeconds)
    {
        GapLabel.SetDeltaTime(gapInSeconds);
    }

    void GapChangedLaps(int gapInLaps)
    {
        GapLabel.SetDeltaLaps(gapInLaps);
    }
}

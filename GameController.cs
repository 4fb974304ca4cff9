/*
 * A singleton, created on first use, that collects the game's shared services and hands them out
 * through static properties. The constructor fetches each service's own Instance once, so the
 * references stay fixed from then on. Initialize starts the career and wires server-availability
 * changes to the UI. Each reaction to a status change is deferred, and it is dropped if the UI
 * changed state in the meantime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class GameController
{
    /// <summary>
    /// Built by the Instance getter on first read and kept for the rest of the run.
    /// </summary>
    private static GameController s_instance;
    private UIController m_uiController;
    private RaceController m_raceController;
    private ReplayDatabase m_replayDatabase;
    private PlanetDatabase m_planetDatabase;
    private Races m_races;
    private Tournaments m_tournaments;
    private Players m_players;
    private Team m_team;
    private TeamCup m_teamCup;
    private BestRaceTimesView m_bestRaceTimesView;
    private DriverRankingsView m_driverRankingsView;
    private Scoring m_scoring;
    private Friends m_friends;
    private StoreFront m_storeFront;
    private Career m_career;

    private GameController()
    {
        m_uiController = UIController.Instance;
        // The only service created here rather than fetched, so this controller holds its one
        // RaceController.
        m_raceController = new RaceController();
        m_replayDatabase = global::ReplayDatabase.Instance;
        m_planetDatabase = global::PlanetDatabase.Instance;
        m_races = global::Races.Instance;
        m_tournaments = global::Tournaments.Instance;
        m_players = global::Players.Instance;
        m_team = global::Team.Instance;
        m_teamCup = global::TeamCup.Instance;
        m_bestRaceTimesView = global::BestRaceTimesView.Instance;
        m_driverRankingsView = global::DriverRankingsView.Instance;
        m_scoring = global::Scoring.Instance;
        m_friends = global::Friends.Instance;
        m_storeFront = global::StoreFront.Instance;
        m_career = global::Career.Instance;

        ObjectDetailLevel = 3;
    }

    public static GameController Instance
    {
        get
        {
            // The first access runs the constructor, which fetches every service in a single pass.
            if (s_instance == null)
            {
                s_instance = new GameController();
            }

            return s_instance;
        }
    }

    /// <summary>
    /// Each static accessor goes through Instance, so reading any of them builds the controller if
    /// it does not exist yet.
    /// </summary>
    public static UIController UI 
    { 
        get{ return Instance.m_uiController; } 
    }

    public static RaceController RaceController
    {
        get { return Instance.m_raceController; }
    }


    public static ReplayDatabase ReplayDatabase 
    {
        get { return Instance.m_replayDatabase; }
    }

    public static PlanetDatabase PlanetDatabase
    {
        get { return Instance.m_planetDatabase; }
    }

    public static Races Races
    {
        get { return Instance.m_races; }
    }

    public static Tournaments Tournaments
    {
        get { return Instance.m_tournaments; }
    }


    public static Players Players
    {
        get { return Instance.m_players; }
    }

    public static Team Team
    {
        get { return Instance.m_team; }
    }

    public static TeamCup TeamCup
    {
        get { return Instance.m_teamCup; }
    }

    public static BestRaceTimesView BestRaceTimesView
    {
        get { return Instance.m_bestRaceTimesView; }
    }

    public static DriverRankingsView DriverRankingsView
    {
        get { return Instance.m_driverRankingsView; }
    }

    public static Friends Friends
    {
        get { return Instance.m_friends; }
    }

    public static StoreFront StoreFront
    {
        get { return Instance.m_storeFront; }
    }

    public static Career Career
    {
        get { return Instance.m_career; }
    }

    public int ObjectDetailLevel { get; set; }

    /// <summary>
    /// Starts the career, then lets the UI hear of the server's availability after the career has
    /// handled it.
    /// </summary>
    public IEnumerator<object> Initialize()
    {
        // As an iterator, none of this runs until the caller first advances the enumerator, for
        // example by running it as a coroutine.
        m_career.Init();
        CloudStorage.Instance.ServerAvailabilityChanged += ServerAvailabilityChanged;
        // Each UI state change increments the counter. ServerAvailabilityChanged uses the counter
        // to notice whether the screen has moved on.
        m_uiController.StateChanged += state => m_stateChanges++;
        yield break;
    }

    private int m_stateChanges;

    /// <summary>
    /// The screens' own handlers of the change run after this one, so the UI hears of it in the
    /// next frame, unless one of them has taken it to another screen meanwhile.
    /// </summary>
    private void ServerAvailabilityChanged(CloudStorage.ServerConnectionStatus status)
    {
        // Snapshot of the counter. If it is 4 now and a screen's handler changes state before the
        // deferred action runs, the counter becomes 5, and 5 != 4 makes the action return.
        int changes = m_stateChanges;
        ApplicationFocusController.ExecuteLater(() => {
            if (changes != m_stateChanges)
                return;
            // WrongVersion sends the UI to the NewVersionAvailable screen, and any status other
            // than Online or WrongVersion is treated as offline.
            if (status == CloudStorage.ServerConnectionStatus.Online)
                m_uiController.Online();
            else if (status == CloudStorage.ServerConnectionStatus.WrongVersion)
                m_uiController.ChangeState(UIController.State.NewVersionAvailable);
            else
                m_uiController.Offline();
        });
    }
}

/*
 * A single lazily created UIController maps each State value to a registered IUIState object and
 * forwards UI events to the object for the current state. Callers register objects with
 * SetStateObject before switching to them. ChangeState deactivates the old object, activates the
 * new one, records the previous state and raises StateChanged. Back, Offline and Online forward to
 * the current object, and only log when none is registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIController
{
	static UIController s_instance;
	public static UIController Instance
	{
		get {
			if (s_instance == null)
			{
				// The constructor is private, so this is the only place an instance is created.
				s_instance = new UIController();
			}

			return s_instance;
		}
	}
	
	[System.Serializable]
	public enum State {
		/// <summary>
		/// Empty is the default enum value, so the controller starts in Empty, and ChangeState
		/// skips deactivate or activate calls for it.
		/// </summary>
		Empty = 0,
		Init,
		Menu,
		PlanetView,
		Loading,
		RaceConfig,
		RaceIntro,
		RaceCountdown,
		RacePlaying,
		RacePaused,
		RaceOutro,
		RaceScore,
		Leaderboard,
		Home,
		SelectPlayMode,
		Tournaments,
		TournamentResults,
		TeamHome,
		TeamCup,
		TournamentInfo,
		TeamScore,
		PerfTest,
		BestTimes,
		FlagSelection,
		NewVersionAvailable,
		ServerError,
		WarmupOutro,
		ContinueSavedCup,
		IAP,
		LevelUp,
		GetCredits,
		ConnectingFacebook,
		CupScore,
		PlayerProfile,
		SalaryTime,
		Credits,
		SelectTrack,
		Top3Tip,
		TutorialScore,
		PurchaseTrack,
		PurchasePlanet,
		DailyChallengeScore,
		DailyChallengeTip,
		OfflineWelcome,
		XPTip,
		QuitGame,
		AppInit
	};

	/// <summary>
	/// Holds at most one object per State.
	/// </summary>
	private Dictionary<State, IUIState> m_stateMap = new Dictionary<State, IUIState>();
	private State m_currentStateType;
	private State m_previousStateType;
	
	public delegate void StateEvent(State newState);
	/// <summary>
	/// Starts with an empty delegate so that raising the event needs no null check when there are
	/// no subscribers.
	/// </summary>
	public event StateEvent StateChanged = delegate {};
	
	SteeringCommand m_steerCommand;
	
	public SteeringCommand Steer
	{
		get { return m_steerCommand; }
		set { m_steerCommand = value; }
	}
	
	private UIController()
	{
	}
	
	public void Back()
	{
		IUIState currentState;
		if (m_stateMap.TryGetValue(m_currentStateType, out currentState))
        {
			currentState.Back();
        }
        else
        {
            Debug.LogWarning("No state object set, cannot go back!");
        }
	}

	public void Offline()
	{
		IUIState currentState;
		if (m_stateMap.TryGetValue(m_currentStateType, out currentState))
		{
			currentState.ConnectionStateChanged(false);
		}
		else
		{
			Debug.LogError("No state object set, cannot go offline!");
		}
	}
	
	public void Online()
	{
		IUIState currentState;
		if (m_stateMap.TryGetValue(m_currentStateType, out currentState))
		{
			currentState.ConnectionStateChanged(true);
		}
		else
		{
			Debug.LogError("No state object set, cannot go online!");
		}
	}
	
	public State PreviousState()
	{
		return m_previousStateType;
	}

	public void ToPreviousState()
	{
		// Only one previous state is kept. For example, after Menu then Home, the first call goes
		// to Menu, and a second call returns to Home.
		ChangeState(m_previousStateType);
	}
	
	public void ChangeState(State newState)
    {
		// Returning here leaves the previous state unchanged and raises no event.
		if (newState == m_currentStateType)
		{
			Debug.Log("State change with same state " + newState + ". Ignoring.");
			return;
		}
		
		IUIState currentState;
		if( m_currentStateType != State.Empty )
		{
	 		if( m_stateMap.TryGetValue(m_currentStateType, out currentState) )
			{
				currentState.Deactivate();
			}
			else
			{
	 			Debug.LogError("No prev state object set! " + m_currentStateType);
			}
		}
		
		if( newState != State.Empty )
		{
			IUIState nextState;
 			if( m_stateMap.TryGetValue(newState, out nextState) )
			{
				nextState.Activate();
			}
			else
			{
			    Debug.LogError("No state object set! Cannot change state: " + newState);
			}
		}
		
		// These fields update and the event fires even when the new state had no registered
		// object.
		m_previousStateType = m_currentStateType;
		m_currentStateType = newState;
		
		StateChanged(m_currentStateType);
	}
	
	public void SetStateObject(State stateType, IUIState state, bool forceOverride = false)
	{
		if (!forceOverride && m_stateMap.ContainsKey(stateType))
		{
			Debug.LogError ("UI State already exists: " + stateType);
			return;
		}
		
		// When forceOverride is true, an existing entry is replaced without calling Deactivate on
		// the old object.
		m_stateMap [stateType] = state;
	}
	
}

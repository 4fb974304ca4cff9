/*
 * Waits for startup to finish. Each frame, Update marks the career done once it is offline or
 * ready, and the game parameters done once online parameters have updated. When both flags are
 * set, it enters the home planet in the Home state. Losing the connection enters the home planet
 * in the offline welcome state at once.
 */
using UnityEngine;

public class UIStateInitializing : IUIStateBehaviour
{
    bool m_careerInitDone;
    bool m_gameParamsInitDone;
    
    public override void Init()
    {
    }

    void Update()
    {
        var rc = GameController.RaceController;
        if (rc.Career.CareerState == Career.CareerConnectionState.Offline ||
            rc.Career.CareerState == Career.CareerConnectionState.Ready)
        {
            // These flags are set here and never cleared, so a condition that was met once stays
            // met even if it later changes.
            m_careerInitDone = true;
        }
        if (Scoring.Instance.OnlineParamsUpdated)
        {
            m_gameParamsInitDone = true;
        }
        ExitIfInitDone();
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
    }

    private bool ExitIfInitDone()
    {
        if (m_careerInitDone && m_gameParamsInitDone)
        {
            GameController.RaceController.EnterHomePlanet(UIController.State.Home);
            return true;
        }
        return false;
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }
    public override void Back()
    {
    
    }
    public override void ConnectionStateChanged(bool isOnline)
    {
        if (!isOnline)
        {
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
        else
        {
            
        }
    }
}

/*
 * Shows an XP tip screen that hides the score header while active and returns to the previous UI
 * state on continue or back; going offline sends play to the home planet's offline welcome state.
 */
using UnityEngine;

public class UIStateXPTip : IUIStateBehaviour
{
    public PRButton ContinueButton;
    public ScoreHeader ScoreHeader;
    #region implemented abstract members of IUIStateBehaviour

    public UIStateXPTip()
    {
    }

    public override void Init()
    {
        // Until Init runs, the continue button does nothing.
        ContinueButton.ButtonClicked += ContinueClicked;
    }

    #region Actions
    void ContinueClicked()
    {
        GameController.UI.ToPreviousState();
    }
    #endregion
    #region UI

    public override void Activate()
    {
        gameObject.SetActive(true);
        ScoreHeader.Hide();
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }
    #endregion
    public override void Back()
    {
        // Back reuses the continue path.
        ContinueClicked();
    }

    #endregion
    public override void ConnectionStateChanged(bool isOnline)
    {
        // Regaining connection is ignored here.
        if (!isOnline)
        {
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
    }
}

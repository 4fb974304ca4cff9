/*
 * Offers a credit purchase: OK stores the state shown before this screen and switches to the IAP
 * state, while dismiss or back returns to the previous state. Going offline resets the race and
 * enters the home planet in the offline welcome state.
 */
using UnityEngine;

public class UIStateGetCredits : IUIStateBehaviour
{
	public PRButton OkButton;
	public PRButton DismissButton;
    public ScoreHeader ScoreHeader;
	public UILabel RefillTime;

	private UIController.State m_backState;
	private int m_remainingTime;
	
	public override void Init ()
	{
		OkButton.ButtonClicked += OkClicked;
		DismissButton.ButtonClicked += DismissClicked;
		m_backState = UIController.State.Empty;
	}

	void OkClicked()
	{
		m_backState = GameController.UI.PreviousState();
		GameController.UI.ChangeState(UIController.State.IAP);
	}
	void DismissClicked()
	{
		GameController.UI.ToPreviousState();
	}

	private void DelayedGoBack()
	{
		GameController.UI.ChangeState(m_backState);
		m_backState = UIController.State.Empty;
	}

	public override void Activate()
	{
		if (m_backState != UIController.State.Empty)
		{
			// A stored state means the player is coming back from IAP, so this forwards there
			// instead of showing the screen. Invoke defers the switch until after this call, and
			// DelayedGoBack clears the stored state so the next activation shows the screen.
			Invoke("DelayedGoBack", 0.0001f);
			return;
		}
		gameObject.SetActive(true);

		ScoreHeader.Hide();
	}
	public override void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public override void Back()
	{
		DismissClicked();
	}
    public override void ConnectionStateChanged(bool isOnline)
    {
        if (!isOnline)
        {
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
    }
}

/*
 * Error screen whose Continue and Back both go to the offline welcome state. It hides the score
 * header while shown, and losing the connection leads to the same offline welcome state.
 */
using UnityEngine;

public class UIStateServerError : IUIStateBehaviour {
	public PRButton ContinueButton;
	public ScoreHeader ScoreHeader;

    public override void Init() 
	{
		ContinueButton.ButtonClicked += ContinueClicked;
	}
	
	private void ContinueClicked()
	{
		GameController.UI.ChangeState(UIController.State.OfflineWelcome);
	}	
	
    public override void Activate() 
	{
        gameObject.SetActive(true);
		ScoreHeader.Hide();
    }

    public override void Deactivate() 
	{
        gameObject.SetActive(false);
    }

    public override void Back() 
	{
		ContinueClicked();
    }
	
	public override void ConnectionStateChanged(bool isOnline)
	{
		if (!isOnline)
		{
			GameController.UI.ChangeState(UIController.State.OfflineWelcome);
		}
	}
}

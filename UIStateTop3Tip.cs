/*
 * Tip screen that hides the score header. Continue and Back both enter the tournament and then its
 * race, in that order. Losing the connection sends the race controller to the home planet with
 * offline welcome.
 */
using UnityEngine;

public class UIStateTop3Tip : IUIStateBehaviour {
	public PRButton ContinueButton;
	public ScoreHeader ScoreHeader;

    public override void Init() 
	{
		ContinueButton.ButtonClicked += ContinueClicked;
	}
	
	private void ContinueClicked()
	{
		GameController.RaceController.EnterTournament();
		GameController.RaceController.EnterTournamentRace();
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
			GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
		}
	}
}

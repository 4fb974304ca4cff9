/*
 * Shows the credits refill for the career's current XP level. On Continue or Back it applies the
 * refill, raises the stored salaryCollected count and returns to the previous UI state. Losing the
 * connection reloads home in the offline welcome state.
 */
using UnityEngine;

public class UIStateSalaryTime : IUIStateBehaviour {
	public PRButton ContinueButton;
	public ScoreHeader ScoreHeader;
	public UILabel Credits;

    public override void Init() 
	{
		ContinueButton.ButtonClicked += ContinueClicked;
	}
	
	private void ContinueClicked()
	{
		// The count is read before the refill and written back plus one, then saved right away.
		int collected = PlayerPrefs.GetInt("salaryCollected", 0);
		
		GameController.RaceController.Career.DoCreditsRefill();
		
		PlayerPrefs.SetInt("salaryCollected", collected + 1);
		PlayerPrefs.Save();
		GameController.UI.ToPreviousState();
	}	
	
    public override void Activate() 
	{
        gameObject.SetActive(true);
		ScoreHeader.Hide();
		Credits.text = Scoring.GetCreditsRefill(GameController.RaceController.Career.XPLevel).ToString();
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
			SceneLoader.LoadHome(UIController.State.OfflineWelcome);
		}
	}
}

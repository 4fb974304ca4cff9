/*
 * Shows the level-up screen. Activation plays the sound, hides the score header, shows the current
 * XP level and its credit reward, and adds those credits to the career. Continue or back goes to
 * the race outro. Going offline resets the race and returns home.
 */
using UnityEngine;

public class UIStateLevelUp : IUIStateBehaviour
{

	public PRButton ContinueButton;
    public ScoreHeader ScoreHeader;
    public UILabel Credits;
    public NumberLabel Level;

	public override void Init ()
	{
		ContinueButton.ButtonClicked += ContinueClicked;
	}

	void ContinueClicked()
	{
        GameController.UI.ChangeState(UIController.State.RaceOutro);
	}
	
	
	public override void Activate()
	{
        AudioManager.PlaySfx("level_up", true, -1);
		gameObject.SetActive(true);
        ScoreHeader.Hide();
        
        Level.SetData(GameController.RaceController.Career.XPLevel, 0, false, false);
        
        Credits.text = Scoring.GetLevelUpCredits(GameController.RaceController.Career.XPLevel).ToString();
        Debug.Log("TODO: Add level up credits when player skips the UI");
        // The reward is looked up again for the same level, so the added amount matches the
        // displayed one. Credits are added on every activation of this state.
        GameController.RaceController.Career.AddCredits(Scoring.GetLevelUpCredits(GameController.RaceController.Career.XPLevel));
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
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.Home);
        }
    }
}

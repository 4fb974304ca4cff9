/*
 * Menu state that leads to quick play, tournaments, team cup, the performance test and home, and
 * lets the player edit the career's stored rating. Init wires each button once. Activate fills the
 * rating field from the career and starts the menu camera animation when one is attached. The
 * rating is written and saved either when OK is pressed, which also returns home, or on each
 * change reported through UIInput.current. A stepped slider sets the object detail level. Losing
 * the connection sends the race controller to the home planet with the offline welcome state.
 */
using UnityEngine;

public class UIStateSelectPlayMode : IUIStateBehaviour 
{
    public PRButton QuickPlayButton;
    public PRButton TournamentsButton;
    public PRButton TeamButton;
	public PRButton BackButton;
	public PRButton PerfButton;

	public UIInput RatingInput;
	public PRButton RatingOk;	
	
	public PRButton SpendCreditsButton;
	public ScoreHeader ScoreHeader;
	
	private PlanetParameters m_currentPlanet;
	private TrackParameters m_currentTrack;

    public override void Init() 
	{
        QuickPlayButton.ButtonClicked += QuickPlayClicked;
        TournamentsButton.ButtonClicked += TournamentsClicked;
		TeamButton.ButtonClicked += TeamClicked;
		
		BackButton.ButtonClicked += BackClicked;
		PerfButton.ButtonClicked += PerfClicked;
		
		RatingOk.ButtonClicked += RatingOkClicked;	
		
		SpendCreditsButton.ButtonClicked += SpendCreditsClicked;
		
	}
	
	private void RatingOkClicked()
	{
		// Empty input is ignored. Text that does not parse leaves r at 0, so 0 is stored as the
		// rating.
		if (RatingInput.value.Length > 0)
		{
			int r;
			int.TryParse(RatingInput.value, out r);
			GameController.RaceController.Career.PlayerRating = r;
			GameController.RaceController.Career.Save();
			BackClicked();
		}
	}
	
	public void RatingChanged()
	{
		// Reads the rating from whichever input raised the change, not from RatingInput.
		if (UIInput.current.value.Length > 0)
		{
			int r;
			int.TryParse(UIInput.current.value, out r);
			GameController.RaceController.Career.PlayerRating = r;
			GameController.RaceController.Career.Save();
		}
	}

	private void BackClicked()
	{
		GameController.UI.ChangeState(UIController.State.Home);
	}
	
	private void PerfClicked()
	{
		GameController.UI.ChangeState(UIController.State.PerfTest);
	}

	private void SpendCreditsClicked()
	{
		// Passes the whole ticket count to UseCredits.
		GameController.RaceController.Career.UseCredits(GameController.RaceController.Career.Tickets);
	}
	
    private void QuickPlayClicked() 
	{
		GameController.RaceController.EnterRandomOwnedRaceWithPromo();
    }
	
	private void TournamentsClicked() 
	{
		GameController.UI.ChangeState(UIController.State.Tournaments);
    }

	private void TeamClicked() 
	{
		GameController.UI.ChangeState(UIController.State.TeamCup);
    }
	
	public void DetailLevelChanged(GameObject value) 
	{
		// The 0..1 slider value is scaled by the step count less one and rounded, so the steps give
		// the indices 0 to numberOfSteps - 1. For example, 0.5 with 5 steps gives index 2.
		int detailLevelIndex = Mathf.RoundToInt(value.GetComponent<UISlider>().value * (value.GetComponent<UISlider>().numberOfSteps - 1));
		GameController.Instance.ObjectDetailLevel = detailLevelIndex;
	}

    public override void Activate() 
	{
        gameObject.SetActive(true);	
		// Both the value and the placeholder show the stored rating.
		RatingInput.value = GameController.RaceController.Career.PlayerRating.ToString();
		RatingInput.defaultText = GameController.RaceController.Career.PlayerRating.ToString();	
		if (GetComponent<MenuCameraAnimator>() != null )
		{
			GetComponent<MenuCameraAnimator>().TriggerAnimation(null, true);
		}		
    }

    public override void Deactivate() 
	{
        gameObject.SetActive(false);
    }

    public override void Back() 
	{
		BackClicked();
    }
	
	public override void ConnectionStateChanged(bool isOnline)
	{
		if (!isOnline)
		{
			GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
		}
	}
}

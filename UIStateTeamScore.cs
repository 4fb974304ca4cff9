/*
 * Result screen after a team cup race. It shows the player's finishing position beside the team's
 * best recorded result for the tournament, and the team XP gained, already held and still left to
 * earn. Activate reads all race and tournament values first, then cleans up the race and
 * tournament. Next or Back reloads home in the team cup state.
 */
using UnityEngine;

public class UIStateTeamScore : IUIStateBehaviour 
{
    public PRButton NextButton;
	

	public UILabel MyName;
	public UISprite MyFlag;

	public UILabel TeamBestName;
	public UISprite TeamBestFlag;


	public PriceTag Reward;
	public PriceTag Remaining;
	public PriceTag Previous;
	
	public NumberLabel MyResult;
	public NumberLabel TeamBest;
	
    public override void Init()
	{
        NextButton.ButtonClicked += NextClicked;
    }

    private void NextClicked() 
	{
		SceneLoader.LoadHome(UIController.State.TeamCup);
    }	

    public override void Activate() 
	{
		gameObject.SetActive(true);
		
		RaceController r = GameController.RaceController;
		
		MyResult.SetData(r.CurrentTournament.Position, r.CurrentRaceParticipantCount, true, true);
		MyName.text = r.Career.PlayerName;
		MyFlag.spriteName = r.Career.Flag;

		TournamentResults result = GameController.Team.GetBestResult(r.CurrentTournament.Parameters.Id);
		// With no team result, the best column shows dashes and hides its number and flag.
		if (result != null)
		{
			TeamBest.gameObject.SetActive(true);
			TeamBest.SetData(result.BestFinish, r.CurrentRaceParticipantCount, true, true);
			PlayerData player = GameController.Players.GetPlayerData(result.PlayerId);
			TeamBestName.text = player.Name;
			TeamBestFlag.gameObject.SetActive(true);
			TeamBestFlag.spriteName = player.Flag;
		} else { 
			TeamBest.gameObject.SetActive(false);
			TeamBestName.text = "--";
			TeamBestFlag.gameObject.SetActive(false);
		}
		
		// XP calcs
		int best = GameController.Team.GetBestFinish(r.CurrentTournament.Parameters.Id);
		int current = Scoring.GetTournamentTeamXP(r.CurrentTournament.Parameters, best);
		// Reward is the XP for this finish minus the XP already earned from the team's best
		// finish, so 50 against 30 gives 20.
		int reward = Scoring.GetTournamentTeamXP(r.CurrentTournament.Parameters, r.CurrentTournament.Position) - current;
		int remaining;
		
		// A finish worth less than the best gives no reward, and remaining is then measured from
		// the earlier XP instead of from this finish.
		if (reward < 0)
		{
			reward = 0;
			remaining = Scoring.NodePrize(r.CurrentTournament.Parameters) - current;
		} else {
			remaining = Scoring.NodePrize(r.CurrentTournament.Parameters) - Scoring.GetTournamentTeamXP(r.CurrentTournament.Parameters, r.CurrentTournament.Position);			
		}
						
		Reward.SetData(reward, PriceTag.PriceTagIcon.TeamXP);
		Previous.SetData(current, PriceTag.PriceTagIcon.TeamXP);
		Remaining.SetData(remaining, PriceTag.PriceTagIcon.TeamXP);		
		
		// Runs only after every label has been filled from the current tournament.
		r.CleanupRace();
		r.CleanupTournament();
		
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
        NextClicked();
    }
	
	public override void ConnectionStateChanged(bool isOnline)
	{
		if (!isOnline)
		{
			GameController.UI.ChangeState(UIController.State.OfflineWelcome);
		}
	}
}

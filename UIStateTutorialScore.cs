/*
 * Shows the result of the tutorial race after its outro has played. Activate hides every result
 * panel and starts the outro. For finishes 1 to 3, it also asks for the player's best-time ranking
 * and for a second ranking request, whose callbacks fill the Faster and Slower numbers. After
 * OutroCaptureDuration seconds, StopCapture ends capture and cleanup and then shows either the
 * medal panel or the fail panel. Skip, Continue and Retry all complete the outro before leaving.
 * Skip and a medal finish write the "TutorialFinish" preference.
 */
using UnityEngine;

public class UIStateTutorialScore : IUIStateBehaviour
{
	public PRButton ContinueButton;
	public PRButton SkipButton;
	public PRButton RetryButton;
	public ScoreHeader ScoreHeader;
	public GameObject MedalRoot;
	public GameObject NoMedalRoot;
	public float OutroCaptureDuration;
    public NumberLabel BadFinish;
    public BigNumberLabel Faster;
    public BigNumberLabel Slower;
    public UISprite MedalFinish;
	
    public override void Init()
    {
		ContinueButton.ButtonClicked += GoHome;
		RetryButton.ButtonClicked += RetryClicked;
		SkipButton.ButtonClicked += SkipClicked;
    }
	
	private void SkipClicked()
	{
        // -1 marks a skipped tutorial; a medal finish stores its position 1 to 3 instead.
        PlayerPrefs.SetInt("TutorialFinish", -1);
        PlayerPrefs.Save();
		
		Tracking.GameEvent(
			Tracking.GameEvents.TutorialSkipped);
		
		var raceController = GameController.RaceController;
		raceController.CompleteRaceOutro();
		raceController.EnterHomePlanet(UIController.State.Home);
	}
	
	private void GoHome()
	{
		var raceController = GameController.RaceController;
		raceController.CompleteRaceOutro();
		raceController.EnterHomePlanet(UIController.State.Home);
	}
	
	private void RetryClicked()
	{
		var raceController = GameController.RaceController;
		raceController.CompleteRaceOutro();
        raceController.EnterTutorialRace();
	}
    
    private void MedalFinishConfig()
    {
		var raceController = GameController.RaceController;
		string[] sprites = {
			"number_0",
			"1st_medal",
			"2nd_medal",
			"3rd_medal",
		};
		
		MedalRoot.SetActive(true);
		NoMedalRoot.SetActive(false);
		
		// MedalFinishConfig only runs for positions 1 to 3, so the position indexes the matching
		// medal sprite directly.
		MedalFinish.spriteName = sprites[raceController.CurrentRaceResults.LatestPosition];
        
		PlayerPrefs.SetInt("TutorialFinish", raceController.CurrentRaceResults.LatestPosition);
        PlayerPrefs.Save();
    }
	
	private void RaceRankingAvailable(BestTimeRanking ranking)
	{
		// The handler unsubscribes itself, so each subscription made in Activate fires at most
		// once.
		GameController.RaceController.Career.BestTimeRankingChanged -= RaceRankingAvailable;
		
		// Results that arrive after the screen has closed are dropped.
		if (!gameObject.activeInHierarchy) return;
		
		Faster.gameObject.SetActive(true);
		if (ranking != null)
        {
            Debug.Log("Ranking "+ranking.Ranking);
            // Ranking minus one is the number of players ahead; ranking 5 shows 4.
            Faster.SetData(ranking.Ranking-1);
        }
		else
			Faster.SetData(99999);
	}
	
	public void TotalTimesAvailable(BestTimeRanking ranking)
	{
		if (!gameObject.activeInHierarchy) return;
		
		Slower.gameObject.SetActive(true);
		if (ranking != null)
		{
			var raceController = GameController.RaceController;
			// This shows the gap between the two rankings; 1200 against a cached 5 shows 1195.
			Slower.SetData(ranking.Ranking - raceController.Career.GetCachedBestTimeRanking(ranking.RaceId));
		}
		else
			Slower.SetData(99999);
	}
	
	private void FailConfig()
	{
		MedalRoot.SetActive(false);
		NoMedalRoot.SetActive(true);
		
		var raceController = GameController.RaceController;
        var playerPos = raceController.CurrentRaceResults.LatestPosition;
        // The field size counts the ghost cars plus the player, so 3 ghosts give 4 racers.
        BadFinish.SetData(playerPos, raceController.RaceGhostCars.Count + 1, false, true);
		
	}
	
    public override void Activate()
    {
        gameObject.SetActive(true);
		ScoreHeader.Hide();
		
		MedalRoot.SetActive(false);
		NoMedalRoot.SetActive(false);
		
		Faster.gameObject.SetActive(false);
		Slower.gameObject.SetActive(false);
		
		var raceController = GameController.RaceController;
		
		if (raceController.CurrentRaceResults.LatestPosition > 0 && raceController.CurrentRaceResults.LatestPosition < 4)
		{
			// Removing the handler before adding it keeps repeated activations from subscribing it
			// twice.
			raceController.Career.BestTimeRankingChanged -= RaceRankingAvailable;
			raceController.Career.BestTimeRankingChanged += RaceRankingAvailable;
			raceController.Career.RefreshBestTimeRanking(raceController.CurrentRace.RaceId);			
			var req = CloudStorage.LoadBestTimeRanking(raceController.CurrentRace.RaceId, 999999);
			req.OnRequestComplete += TotalTimesAvailable;
		}
		raceController.PlayRaceOutro();
        // Invoke calls by method name, so renaming StopCapture would silently stop the result from
        // ever showing.
        Invoke("StopCapture", OutroCaptureDuration);
    }
    
	private void StopCapture()
	{
		// Skipped if the player left the screen before the delay ran out.
		if (!gameObject.activeInHierarchy) return;
		
		AudioManager.PlaySfx("medal_earned", true, -1);
        var raceController = GameController.RaceController;
		raceController.StopCapturing(null);
        raceController.CleanupRace();
		
		if (raceController.CurrentRaceResults.LatestPosition > 0 && raceController.CurrentRaceResults.LatestPosition < 4)
		{
			MedalFinishConfig();
		}
		else
		{
			FailConfig();
		}
	}

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        GoHome();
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

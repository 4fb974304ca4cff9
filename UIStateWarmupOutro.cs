/*
 * Plays the race outro with an ad after a warmup and then, after OutroDuration seconds, stops the
 * warmup and moves to the race intro.
 */
using UnityEngine;

public class UIStateWarmupOutro : IUIStateBehaviour
{
	public Ads Ads;
	public float OutroDuration;

    public override void Init()
    {
		
    }
	
	private void DelayedStopOutro()
	{
		GameController.RaceController.StopWarmup();
		
		GameController.UI.ChangeState(UIController.State.RaceIntro);
	}

    public override void Activate()
    {
        gameObject.SetActive(true);
        Invoke("DelayedStopOutro", OutroDuration);
		
		GameController.RaceController.PlayRaceOutro();
		Ads.Show();
    }

    public override void Deactivate()
    {
        // Leaving by back or for the offline screen drops the pending end of the outro.
        CancelInvoke("DelayedStopOutro");
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        // Back skips the rest of the wait and runs that end step immediately.
        DelayedStopOutro();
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

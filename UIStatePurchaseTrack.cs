/*
 * A yes/no dialog for buying the current race's track. Activate fills in the price, name, lap
 * count, reverse marker and icon, Yes buys the track by race id, and both answers return to the
 * previous state.
 */
using UnityEngine;

public class UIStatePurchaseTrack : IUIStateBehaviour
{
	public PRButton NoButton;
	public PRButton YesButton;
	public ScoreHeader ScoreHeader;
	public UITexture Icon;
	public UILabel BuyPrice;
	
	public UILabel RaceName;
	public UILabel LapCount;
	public GameObject Reverse;
	
	public override void Init ()
	{
		NoButton.ButtonClicked += No;
		YesButton.ButtonClicked += Yes;
	}
	
	private void No()
	{
		GameController.UI.ToPreviousState();
	}
	
	private void Yes()
	{
        RaceController r = GameController.RaceController;
		// The purchase is keyed by the race id, not by the track id used for the icon.
		r.Career.PurchaseTrack(r.CurrentRace.RaceId);
		GameController.UI.ToPreviousState();
	}
	
	public override void Activate()
	{
        RaceController r = GameController.RaceController;
		gameObject.SetActive(true);
		ScoreHeader.Show();
		
		RaceParameters race = GameController.Races.GetRace(r.CurrentRace.RaceId);
		
		BuyPrice.text = Scoring.RacePrice(race).ToString();
		RaceName.text = race.Name;
		LapCount.text = "laps: " + race.LapCount;
		// The reverse marker is shown only for races marked as reversed.
		Reverse.SetActive(race.IsReverse);
		
		// The icon is loaded from Resources by track id. If nothing is found, a placeholder
		// texture is used instead, so Icon is not left without a texture.
		Texture icon = Resources.Load<Texture>("Races/" + race.TrackId);
		if(icon == null)
			icon = Resources.Load<Texture>("Races/icon_missing");
			
		Icon.mainTexture = icon;
	}
	
	public override void Deactivate()
	{
		gameObject.SetActive(false);
	}
	
	public override void Back()
	{
		No();
	}
	
	// -----------------------------------------------------
	public override void ConnectionStateChanged(bool isOnline)
	{
		if(isOnline == false)
		{
			GameController.RaceController.MasterRaceReset();
			GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);	
		}
	}
}

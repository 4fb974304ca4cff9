/*
 * A yes/no dialog for buying the planet of the current race. Activate shows the price and planet
 * name, Yes buys the planet and both answers return to the previous state.
 */
using UnityEngine;

public class UIStatePurchasePlanet : IUIStateBehaviour
{
	public PRButton NoButton;
	public PRButton YesButton;
	public ScoreHeader ScoreHeader;
	public UILabel BuyPrice;
	
	public UILabel PlanetName;
	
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
		// The planet is not stored on the current race; it is looked up through the race
		// parameters for that race id.
		RaceParameters race = GameController.Races.GetRace(
			r.CurrentRace.RaceId);
		
		r.Career.PurchasePlanet(race.PlanetId);
		// Returns to the previous state right after the purchase call, whatever the purchase did.
		GameController.UI.ToPreviousState();
	}
	
	public override void Activate()
	{
        RaceController r = GameController.RaceController;
		gameObject.SetActive(true);
		ScoreHeader.Show();
		
		RaceParameters race = GameController.Races.GetRace(r.CurrentRace.RaceId);
		// The price shown is computed by Scoring from the planet id.
		BuyPrice.text = Scoring.PlanetPrice(race.PlanetId).ToString();
		
		PlanetParameters planet = GameController.PlanetDatabase.GetPlanet(race.PlanetId);
		PlanetName.text = planet.Name;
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
			// When the connection drops, the race is reset before going to the home planet with
			// the OfflineWelcome state.
			GameController.RaceController.MasterRaceReset();
			GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);	
		}
	}
}

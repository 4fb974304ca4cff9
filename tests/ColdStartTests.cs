/*
 * Starts the whole game through GameSession.EnsureStarted and checks that the featured race's
 * planet and track are loaded, that the career reached Ready, and that the Home screen text shows
 * the quick race button and the featured race's name.
 */
using UnityEngine;
using Xunit;

public class ColdStartTests
{
	[Fact]
	public void GameStartsConnectsLoadsTheFeaturedRaceAndShowsHome ()
	{
		GameSession.EnsureStarted ();

		RaceParameters featured = GameController.Races.GetFeaturedRace ();
		Assert.Equal (featured.PlanetId, GameObject.Find ("Planet").GetComponent<Planet> ().PlanetId);
		Assert.Equal (featured.TrackId, GameController.RaceController.Track.TrackId);
		Assert.Equal (Career.CareerConnectionState.Ready, GameController.Career.CareerState);
		string screen = Program.Screen ();
		Assert.StartsWith ("Screen: Home\n", screen);
		Assert.Contains ("button QuickRaceButton", screen);
		Assert.Contains ("label FeaturedRace: " + featured.Name, screen);
	}
}

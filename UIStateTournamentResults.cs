/*
 * Shows the current tournament's standings after a race and routes the player onward. Activate
 * sorts participants by cumulative score, highest first, and spawns one row per participant into
 * the grid. Deactivate destroys those rows. Next starts the following race, or at the tournament's
 * end picks the cup score screen or the tournament list. Exit abandons the tournament. The career
 * index carried by a CareerNodeUnlocked notification is kept until Next reads it at the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIStateTournamentResults : IUIStateBehaviour
{
	public PRButton NextButton;
	public PRButton ExitButton;
	public GameObject ResultDelegatePrefab;
	public UIGrid ResultGrid;
	public UIScrollView ScrollView;
	public UILabel Title;

	private List<GameObject> m_results;
	/// <summary>
	/// Career index from the last CareerNodeUnlocked notification. ShouldShowCupScore compares it
	/// with the current tournament's index.
	/// </summary>
	private string m_pendingNodeUnlock;

	public UIStateTournamentResults ()
	{

	}

	public override void Init ()
	{
		NextButton.ButtonClicked += NextClicked;
		ExitButton.ButtonClicked += ExitClicked;
		m_pendingNodeUnlock = null;

		NotificationCentre.Subscribe (Notification.Types.CareerNodeUnlocked, CareerNodeUnlocked);
	}

	private void CareerNodeUnlocked (object eventData)
	{
		m_pendingNodeUnlock = (string)eventData;
	}

	private void ExitClicked ()
	{
		GameController.RaceController.AbortTournament ();
		GameController.RaceController.EnterHomePlanet (UIController.State.Home);
	}
	
	private void NextClicked ()
	{
		RaceController rc = GameController.RaceController;
		if (rc.CurrentTournament.IsEndOfTournament ()) {

			if (ShouldShowCupScore ()) {
				// The unlock is consumed once the cup score screen is chosen.
				m_pendingNodeUnlock = null;
				GameController.UI.ChangeState (UIController.State.CupScore);
			} else {
				rc.CleanupRace ();
				rc.CleanupTournament ();
				GameController.UI.ChangeState (UIController.State.Tournaments);
			}
		} else {
			rc.EnterTournamentRace ();
		}
	}

	private bool ShouldShowCupScore ()
	{
		RaceController rc = GameController.RaceController;
		TournamentResults best = rc.Career.GetBestResult (rc.CurrentTournament.Parameters.CareerIndex);
		// Example: a best finish of 2 with no matching unlock returns false, so the race and
		// tournament are cleaned up and the list is shown. A best finish of 5, or no result yet,
		// returns true.
		if (best == null || best.BestFinish > 3 || m_pendingNodeUnlock == rc.CurrentTournament.Parameters.CareerIndex) {
			return true;
		} else {
			return false;
		}
	}

	public override void Activate ()
	{
		AudioManager.PlayMusic ("mainTheme", true);
		gameObject.SetActive (true);

		if (m_results == null) {
			m_results = new List<GameObject> ();
		}

		ResultGrid.Reposition ();
		ScrollView.ResetPosition ();

		int counter = 1;
		RaceController rc = GameController.RaceController;
		// The comparator returns 1 when x scores lower, so higher scores sort first. List.Sort is
		// not stable, so tied participants may appear in any order.
		rc.CurrentTournament.ParticipantStates.Sort (delegate(TournamentParticipant x, TournamentParticipant y) {
			if (x.CumulativeScore < y.CumulativeScore) {
				return 1;
			} else if (x.CumulativeScore > y.CumulativeScore) {
				return -1;
			}
			return 0;
		});


		foreach (TournamentParticipant ts in rc.CurrentTournament.ParticipantStates) {
			// The counter gives 1-based ranks. The latest race points are shown as the "+" gap.
			m_results.Add (SpawnResult (counter, ts.Name, ts.Flag, ts.CumulativeScore, ts.LatestRacePoints, ts.Id == rc.PlayerId));
			counter++;
		}

		ResultGrid.Reposition ();
		ScrollView.ResetPosition ();

		Title.text = "Cup points " + rc.CurrentTournament.RacesCompleted.ToString () + "/" + rc.CurrentTournament.TotalRaceCount.ToString () + ":";

		if (rc.CurrentTournament.IsEndOfTournament ()) {
			// Exit is hidden at the end, leaving only Next.
			ExitButton.gameObject.SetActive (false);
		} else {
			ExitButton.gameObject.SetActive (true);
		}
	}

	private GameObject SpawnResult (int count, string name, string flag, int score, int gap, bool isPlayer)
	{
		GameObject obj = NGUITools.AddChild (ResultGrid.gameObject, ResultDelegatePrefab);
		// Names run 1001, 1002 and so on. They keep four digits up to rank 8999, so comparing them
		// as text still gives rank order, unlike "10" sorting before "2".
		obj.name = (1000 + count).ToString ();
		obj.GetComponent<RaceResultDelegate> ().SetData (count + ".", name, flag, score.ToString (), "+" + gap.ToString (), isPlayer);
		return obj;
	}

	public override void Deactivate ()
	{
		foreach (GameObject go in m_results) {
			NGUITools.Destroy (go);
		}
		m_results.Clear ();

		gameObject.SetActive (false);
	}
	
	public override void Back ()
	{
		// Back abandons the tournament only mid-tournament or outside a tournament.
		if (!GameController.RaceController.IsTournament || !GameController.RaceController.CurrentTournament.IsEndOfTournament()) {
			ExitClicked ();
		}
	}
	
	public override void ConnectionStateChanged (bool isOnline)
	{
		if (!isOnline) {
			GameController.RaceController.MasterRaceReset ();
			GameController.RaceController.EnterHomePlanet (UIController.State.OfflineWelcome);
		}
	}
}

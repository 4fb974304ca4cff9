/*
 * Runs the career map screen. Tapping a node shows its info panel and, for an Allowed node,
 * prepares a Tournament that the race button pays for and starts. A career node unlock announced
 * by notification is animated on the next Activate. While that animation runs, selection and Back
 * are blocked, and LinkAnimated restores them. Friends' progress icons are rebuilt above map nodes
 * whenever friend data updates. Activate subscribes to drag and friend events, and Deactivate
 * unsubscribes and destroys everything spawned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIStateTournaments : IUIStateBehaviour
{
	public PRButton BackButton;

	public PRButton RaceButton;
	public PRButton CloseInfoButton;
	public UILabel RacePrice;

	public RenderCareerRange RenderRange;
	public GameObject TournamentDelegatePrefab;
	public UIScrollView ScrollView;
	public TournamentInfo TournamentInfo;
	public ScoreHeader ScoreHeader;

	public GameObject FriendPrefab;
	private List<GameObject> m_friendObjects;

	private List<GameObject> m_results;
	private List<GameObject> m_decorations;
	
	private TournamentDelegate m_selectedNode;
	private string m_pendingNodeUnlock;
	/// <summary>
	/// Set when Facebook connects, then consumed by the next Activate to refresh medals.
	/// </summary>
	private bool m_pendingFbSync;

	public UIStateTournaments ()
	{
	}

	public override void Init ()
	{
		BackButton.ButtonClicked += BackClicked;
		RaceButton.ButtonClicked += RaceClicked;
		CloseInfoButton.ButtonClicked += Back;
		m_friendObjects = new List<GameObject> ();

		m_results = new List<GameObject> ();
		m_decorations = new List<GameObject> ();
		RenderRange.Selected += ItemSelected;

		GameController.RaceController.Career.FacebookConnected += ConnectedToFacebook;

		m_pendingNodeUnlock = null;

		NotificationCentre.Subscribe (Notification.Types.CareerNodeUnlocked, CareerNodeUnlocked);
	}
	
	private void CareerNodeUnlocked (object eventData)
	{
		m_pendingNodeUnlock = (string)eventData;
	}

	private void BackClicked ()
	{
		// With the info panel open, back only closes it instead of leaving the map.
		if (TournamentInfo.IsShown) {
			Unselect ();
		} else {
			if (GameController.RaceController.CurrentTournament != null) {
				GameController.RaceController.SetCurrentTournament (null);
			}
			GameController.RaceController.EnterHomePlanet (UIController.State.Home);
		}
	}
	
	private void RaceClicked ()
	{
		if (m_selectedNode == null || m_selectedNode.GetState () != TournamentDelegate.TournamentState.Allowed) {
			return;
		}

		RaceController rc = GameController.RaceController;


		// ItemSelected normally sets the tournament for an Allowed node. It is created here only
		// if it is missing.
		if (rc.CurrentTournament == null) {
			rc.SetCurrentTournament (new Tournament (m_selectedNode.Parameters, rc.Career));
		}
			
		// If UseCredits returns false, the player is sent to GetCredits and no tournament is
		// entered.
		if (rc.Career.UseCredits (Scoring.NodePrice (rc.CurrentTournament.Parameters))) {
			// On career node "1" with no best finish yet, the Top3Tip state is shown instead of
			// racing. This branch is reached only after UseCredits returned true.
			if (rc.CurrentTournament.Parameters.CareerIndex == "1" && rc.Career.GetBestFinish ("1") == 0) {
				GameController.UI.ChangeState (UIController.State.Top3Tip);
				return;
			} else {
				rc.EnterTournament ();
				rc.CurrentTournament.Save ();
			}
		} else {
			GameController.UI.ChangeState (UIController.State.GetCredits);
			return;
		}
		// Reached only after the tournament was entered and saved.
		rc.EnterTournamentRace ();

		AudioManager.PlaySfx ("race_motor_effect", true, -1);
	}
	
	private void ConnectedToFacebook ()
	{
		m_pendingFbSync = true;
	}

	public override void Activate ()
	{
		gameObject.SetActive (true);

		// Scrolls to the current progress node's first child so the next node is in view. A node
		// without children scrolls to itself.
		TournamentParameters currentNode = GameController.Tournaments.GetTournamentWithCareerIndex (GameController.RaceController.Career.CareerProgress);
		if (currentNode.Children.Count > 0) {
			TournamentParameters node = GameController.Tournaments.GetTournamentWithCareerIndex(currentNode.Children[0]);
			RenderRange.ScrollToNode (node);
		} else {
			RenderRange.ScrollToNode (currentNode);
		}	
		
		// Added on every Activate and removed in Deactivate, so only one handler is attached at a
		// time.
		ScrollView.onDragFinished += OnDragFinished;
		GameController.Friends.DataUpdated += ShowFriendsProgress;

		if (GetComponent<MenuCameraAnimator> () != null) {
			GetComponent<MenuCameraAnimator> ().AnimatedLookUp (null);
		}
		
		TournamentInfo.InstantHide ();

		// Cached friend data is drawn at once. Refresh then triggers DataUpdated, which redraws
		// it.
		ShowFriendsProgress ();
		GameController.Friends.Refresh ();
	
		if (m_pendingNodeUnlock != null) {
			AnimateUnlock ();
		} else {
			ScoreHeader.Show ();
			RenderRange.RefreshCurrentStates ();
			RenderRange.PulseCurrent (true);
			BackButton.gameObject.SetActive (true);
			// A selection kept from a previous visit is refreshed and then dropped.
			if (m_selectedNode != null) {
				RenderRange.RefreshNode (m_selectedNode.Parameters);
				Unselect ();
			}
		}

		if (m_pendingFbSync) {
			RenderRange.RefreshMedals ();
			m_pendingFbSync = false;
		}
	}

	private void AnimateUnlock ()
	{

		BackButton.gameObject.SetActive (false);
		ScoreHeader.Hide ();
		if (m_selectedNode != null) {
			Unselect ();
		}
		RenderRange.PulseCurrent (false);
		CupEventDelegate node = RenderRange.GetNode (m_pendingNodeUnlock);
		if (node != null) {
			// AnimateNodeCompleted receives two callbacks: one to scroll onward when it completes,
			// one to run when the link animation is done.
			node.AnimateNodeCompleted (UnlockAnimationCompleted, LinkAnimated);
		} else {
			// A node outside the render range has nothing to animate: the map is freed at once.
			LinkAnimated (GameController.Tournaments.GetTournamentWithCareerIndex (m_pendingNodeUnlock));
		}

	}

	private void LinkAnimated (TournamentParameters toNode)
	{
		// Animates the target node if it is rendered. It then restores the pulse, Back button and
		// header, and clears the pending unlock so taps and Back work again.
		CupEventDelegate node = RenderRange.GetNode (toNode.CareerIndex);
		if (node != null) {
			node.AnimateNodeUnlocked ();
		}
		RenderRange.RefreshCurrentStates ();
		RenderRange.PulseCurrent (true);
		m_pendingNodeUnlock = null;
		BackButton.gameObject.SetActive (true);
		ScoreHeader.Show ();
	}

	private void UnlockAnimationCompleted (CupEventDelegate node)
	{
		if (node != null && node.Parameters.Children.Count > 0) {
			RenderRange.ScrollToNodeIndex (node.Parameters.Children [0]);
		}
	}

	private void OnDragFinished ()
	{
		
		// ScrollTo receives the negated scroll x and returns a delta. For example, a delta of -35
		// has magnitude over 20, so the selected node is dropped.
		float delta = RenderRange.ScrollTo (-ScrollView.gameObject.transform.localPosition.x);
		if (Mathf.Abs (delta) > 20f && m_selectedNode != null) {
			Unselect ();
		}
	}
	
	private void ItemSelected (TournamentDelegate node)
	{
		if (m_pendingNodeUnlock != null) {
			return;
		}

		// Tapping the selected node again toggles it off.
		if (node == m_selectedNode) {
			Unselect ();
			return;
		}
		
		if (m_selectedNode != null) {
			// When switching between nodes, the old highlight is removed and the panel switches
			// instead of reopening.
			m_selectedNode.Highlight (false);
			TournamentInfo.SwitchTo (node.Parameters);
		} else {
			TournamentInfo.Show (node.Parameters);
		}
		
		m_selectedNode = node;
		
		// Only Allowed nodes get a current tournament and an enabled race icon.
		if (node.GetState () == TournamentDelegate.TournamentState.Allowed) {
			GameController.RaceController.SetCurrentTournament (new Tournament (node.Parameters, GameController.RaceController.Career));
			RaceButton.ChangeIcon ("menubutton_right");
		} else {
			RaceButton.ChangeIcon ("menubutton_right_disabled");
		}

		RenderRange.PulseCurrent (false);
		m_selectedNode.Highlight (true);
		
		AudioManager.PlaySfx ("generic_button", true, -1);
		RacePrice.text = Scoring.NodePrice (node.Parameters).ToString ();
		RenderRange.ScrollToNode (node.Parameters);
	}
	
	private void Unselect ()
	{
		// Clearing the tournament means no node stays prepared once nothing is selected.
		GameController.RaceController.SetCurrentTournament (null);
		TournamentInfo.Hide ();
		if (m_selectedNode != null) {
			m_selectedNode.Highlight (false);
			RenderRange.PulseCurrent (true);
		}
		m_selectedNode = null;
	}

	private void FriendClicked (TournamentParameters node)
	{
		RenderRange.ScrollToNode (node);
	}

	private void ShowFriendsProgress ()
	{
		// Old icons are destroyed first, so repeated updates don't stack duplicates.
		GOTools.DestroyAndClear (m_friendObjects);
		List<FriendProgress> progress = GameController.Friends.GetCareerProgress ();

		foreach (FriendProgress item in progress) {
			if (item.Data.Id == GameController.Career.FacebookId) {
				SpawnMeIcon (GameController.Tournaments.GetTournamentWithCareerIndex (item.CareerNodeId), item);
			} else {
				SpawnFriendIcon (GameController.Tournaments.GetTournamentWithCareerIndex (item.CareerNodeId), item);
			}
		}
	}

	private void SpawnMeIcon (TournamentParameters node, FriendProgress friend)
	{
		TournamentParameters target = node;
		// The player's icon stays on a node with no best finish (0) or one worse than 3. After a
		// top-3 finish it moves to the first child, for example best finish 2 on a node with
		// children. It falls back to the node itself if that child lookup returns null.
		if (node != null && (GameController.Career.GetBestFinish (node.CareerIndex) == 0 || GameController.Career.GetBestFinish (node.CareerIndex) > 3)) {
			target = node;
		} else if (node != null && node.Children.Count > 0) {
			target = GameController.Tournaments.GetTournamentWithCareerIndex (node.Children [0]);
			if (target == null) {
				target = node;
			}
		} else {
			target = node;
		}
		SpawnIcon (target, friend);

	}

	private void SpawnIcon (TournamentParameters node, FriendProgress friend)
	{
		if (node != null) {
			int count = CountFriendsInNode (node);
			GameObject icon = NGUITools.AddChild (ScrollView.transform.parent.gameObject, FriendPrefab);
			// Each icon sits 100 above the node, shifted 10 up and 10 right per icon already
			// there. For example, the third icon (count 2) gets 120 up and 20 right.
			icon.transform.localPosition = (Vector3)node.PositionInGraph + 100 * Vector3.up + count * 10 * (Vector3.up + Vector3.right);
			icon.GetComponent<FriendProgressIndicator> ().SetData (friend, node, ScrollView.transform, count, m_friendObjects.Count);
			icon.GetComponent<FriendProgressIndicator> ().FriendClicked += FriendClicked;
			m_friendObjects.Add (icon);
		}
	}

	private void SpawnFriendIcon (TournamentParameters node, FriendProgress friend)
	{

		TournamentParameters target = node;
		// Friends' icons go on the node's first child whatever their finish, or on the node itself
		// if there are no children.
		if (node != null && node.Children.Count > 0) {
			target = GameController.Tournaments.GetTournamentWithCareerIndex (node.Children [0]);
			if (target == null) {
				target = node;
			}
		} else {
			target = node;
		}

		SpawnIcon (target, friend);

	}

	private int CountFriendsInNode (TournamentParameters node)
	{
		int count = 0;
		foreach (GameObject go in m_friendObjects) {
			// Counts icons whose target is the same instance, compared by reference.
			if ((object)go.GetComponent<FriendProgressIndicator> ().TargetNode == (object)node) {
				count++;
			}
		}
		return count;
	}

	public override void Deactivate ()
	{
		GOTools.DestroyAndClear (m_results);
		GOTools.DestroyAndClear (m_decorations);
		GOTools.DestroyAndClear (m_friendObjects);
		gameObject.SetActive (false);
		GameController.Friends.DataUpdated -= ShowFriendsProgress;
		ScrollView.onDragFinished -= OnDragFinished;
	}
	
	public override void Back ()
	{
		if (m_pendingNodeUnlock != null) {
			return;
		}

		if (TournamentInfo.IsShown) {
			Unselect ();
		} else {
			BackClicked ();
		}
		// Cleared after either branch, so any selection is dropped after Back.
		m_selectedNode = null;
	}
	
	public override void ConnectionStateChanged (bool isOnline)
	{
		if (!isOnline) {
			GameController.RaceController.EnterHomePlanet (UIController.State.OfflineWelcome);
		}
	}
}

/*
 * Screen for picking a team cup event. Activate shows the score header and creates the node list
 * if needed; SpawnItem places a cup delegate at its graph position and hooks its selection, and
 * Deactivate destroys every tracked node. Choosing a node sets the current tournament, resuming a
 * saved one when given, and opens tournament info.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStateTeamCup : IUIStateBehaviour
{
    public PRButton BackButton;    
    public GameObject TournamentDelegatePrefab;
    public UIScrollView ScrollView;
    public ScoreHeader ScoreHeader;
    
    private List<GameObject> m_nodes;

    public override void Init()
    {
        BackButton.ButtonClicked += BackClicked;
    }

    private void BackClicked()
    {
        GameController.UI.ChangeState(UIController.State.TeamHome);
    }

	public override void Activate()
	{
			gameObject.SetActive(true);
	
			// Created lazily on first activation and emptied, not replaced, in Deactivate.
			if(m_nodes == null)
			{
					m_nodes = new List<GameObject>();
			}
			
			Debug.LogWarning("TeamCup not updated and BROKEN!");
			
			ScoreHeader.Show();
	}

    private GameObject SpawnItem(TournamentParameters tp, int pos, Tournament saveGame)
    {
        GameObject go = NGUITools.AddChild(ScrollView.gameObject, TournamentDelegatePrefab);
        go.transform.localPosition = tp.PositionInGraph;
        go.GetComponent<CupEventDelegate>().SetData(tp, saveGame);
		go.GetComponent<CupEventDelegate>().Selected += ItemSelected;
        return go;
    }

	private void ItemSelected(TournamentDelegate node, Tournament saveGame)
	{
		// A saved tournament is resumed; without one a new tournament is created from the node's
		// parameters for the player's career.
		if(saveGame != null)
		{
			GameController.RaceController.SetCurrentTournament(saveGame);
		}
		else
		{
			GameController.RaceController.SetCurrentTournament(new Tournament(node.Parameters, GameController.RaceController.Career));
		}

		GameController.UI.ChangeState(UIController.State.TournamentInfo);
	}

    public override void Deactivate()
    {
        foreach(var node in m_nodes)
        {
            NGUITools.Destroy(node);
        }

        m_nodes.Clear();

        gameObject.SetActive(false);
    }

    public override void Back()
    {
        BackClicked();
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        // Only losing the connection leaves this screen; regaining it changes nothing here.
        if(!isOnline)
        {
            GameController.UI.ChangeState(UIController.State.OfflineWelcome);
        }
    }
}

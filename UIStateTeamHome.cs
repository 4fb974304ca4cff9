/*
 * Team overview screen: shows the team name and one row per member with rank, number of bests,
 * team XP and a highlight on the current player's row. Rows are spawned under MembersGrid when
 * activated and tracked in m_members so Deactivate can destroy them and clear the list. The event
 * button opens the team cup and Back returns to play-mode selection; losing the connection moves
 * to the offline welcome screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStateTeamHome : IUIStateBehaviour
{
    public PRButton EventButton;
    public PRButton BackButton;
    public UILabel PlayerLabel;
    public ScoreHeader ScoreHeader;
    
    public GameObject ResultDelegatePrefab;
    public UIGrid MembersGrid;
    
    public UIScrollView ScrollView;

    private List<GameObject> m_members;

    public override void Init()
    {
        EventButton.ButtonClicked += EventClicked;
        BackButton.ButtonClicked += BackClicked;
    }

    private void EventClicked()
    {
        GameController.UI.ChangeState(UIController.State.TeamCup);
    }

    private void BackClicked()
    {
        GameController.UI.ChangeState(UIController.State.SelectPlayMode);
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
        PlayerLabel.text = GameController.Team.GetTeam().TeamName;
        // The camera animation is optional and only runs when this object has a
        // MenuCameraAnimator.
        if(GetComponent<MenuCameraAnimator>() != null)
        {
            GetComponent<MenuCameraAnimator>().TriggerAnimation(null, true);
        }

        if(m_members == null)
        {
            m_members = new List<GameObject>();
        }

        // Reset before spawning and again after, so the grid lays out the new rows and the scroll
        // view starts at the top.
        MembersGrid.Reposition();
        ScrollView.ResetPosition();
        int count = 1;
        TeamData team = GameController.Team.GetTeam();
        foreach(var member in team.Members)
        {
            // Rank follows the order of team.Members, and the row is marked as the player's when
            // its PlayerId equals the career's.
            m_members.Add(SpawnResult(count, member.PlayerName, member.Flag,
                    GameController.Team.GetAmountOfBests(member.PlayerId), member.TeamXP, member.PlayerId == GameController.RaceController.Career.PlayerId));

            count++;
        }



        MembersGrid.Reposition();
        ScrollView.ResetPosition();

        ScoreHeader.Show();
    }

    private GameObject SpawnResult(int count, string name, string flag, int contrib, int score, bool isPlayer)
    {
       
        GameObject go = NGUITools.AddChild(MembersGrid.gameObject, ResultDelegatePrefab);
        // Adding 1000000 gives names of equal length for counts up to 8999999, so string order
        // matches rank order.
        go.name = (1000000 + count).ToString();
       
        // Score goes before contribution in the delegate call, swapped relative to this method's
        // parameter order.
        go.GetComponent<RaceResultDelegate>().SetData(count.ToString() + "." , name, flag, score.ToString(), contrib.ToString(), isPlayer);
        
        return go;
    }
    

    public override void Deactivate()
    {
        gameObject.SetActive(false);

        // Every row made by Activate is destroyed and the list cleared so the next activation
        // starts with no rows.
        foreach(var member in m_members)
        {
            NGUITools.Destroy(member);
        }

        m_members.Clear();
    }

    public override void Back()
    {
        BackClicked();
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        if(!isOnline)
        {
            GameController.UI.ChangeState(UIController.State.OfflineWelcome);
        }
    }
}

/*
 * Fills a grid with one row per participant in the given order, numbering from 1 and marking the
 * row whose id matches the career player. It then runs a slow ticker scroll across the rows. The
 * scroll uses a HOTween tween on ScrollAmount as a timer, and each update moves the scroll view a
 * little to the left. OnDisable kills the tween.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class RaceParticipantsList : MonoBehaviour 
{
    public GameObject ParticipantPrefab;
    public UIGrid Grid;
    public UIScrollView ScrollView;
    public UILabel StrengthOfField;
    private List<GameObject> m_participants;
    public float ScrollAmount;
    private Tweener m_tickerTween;

    public void SetData(List<RaceData> participants)
    {
        // Reset also creates the list on first use, so it must run before rows are added.
        Reset();

        float rating = 0f;
        var pc = GameController.RaceController;
        
        int rank = 1;
        foreach (var ghost in participants)
        {
            rating += ghost.PlayerRating;
            m_participants.Add(SpawnParticipantRow(rank, ghost.PlayerName, ghost.PlayerRating, ghost.Flag, pc.Career.PlayerId == ghost.PlayerId));
            rank++;
        }

        Grid.Reposition();
        ScrollView.ResetPosition();

        ScrollToEnd();
    }

    public void Reset()
    {
        if (m_participants == null)
        {
            m_participants = new List<GameObject>();
        }
        else
        {
            foreach (GameObject item in m_participants)
            {
                // Unparenting first removes the row from the grid at once, because Destroy only
                // takes effect later in the frame.
                item.transform.parent = null;
                Destroy(item);
            }
            m_participants.Clear();
        }
    }

    private GameObject SpawnParticipantRow(int position, string name, float rating, string flag, bool isPlayer)
    {
        GameObject go = NGUITools.AddChild(Grid.gameObject, ParticipantPrefab);
        // Position 7 gives "150007"; the fixed digit count keeps alphabetical order equal to rank
        // order for ranks up to 99999.
        go.name = (150000 + position).ToString();
		go.GetComponent<RaceParticipantDelegate>().SetData(position, name, rating, flag, isPlayer);

        return go;
    }

    /// <summary>
    /// Returns the rank of the first ghost whose rating the given one meets or beats, so ghosts
    /// must be in descending order: with 1500, 1200 and 900, a rating of 1300 gives 2, and a rating
    /// below all of them gives Count + 1.
    /// </summary>
    private int CalculatePlayerRanking(List<RaceData> ghosts, float rating)
    {
        int rank = 1;
        foreach (var ghost in ghosts)
        {
            if (rating >= ghost.PlayerRating)
            {
                return rank;
            }
            rank++;
        }
        return ghosts.Count+1;
    }

    private void ScrollToEnd()
    {
        // Starts three cell widths to the right before ticking back left.
        ScrollView.MoveRelative(3*Grid.cellWidth*Vector3.right);
        ScrollAmount = 0;
        // Two seconds per row on unscaled time, so the ticker keeps moving while the game is
        // paused.
        TweenParms parms = new TweenParms().Prop("ScrollAmount", 1, false).OnUpdate(AdjustScroll).UpdateType(UpdateType.TimeScaleIndependentUpdate);
        m_tickerTween = HOTween.To(this, Grid.transform.childCount*2, parms);
    }

    private void AdjustScroll()
    {
        // Skips moving while the list is inactive, but the tween's clock keeps running.
        if (!gameObject.activeInHierarchy)
            return;

        // Total travel is the width of all rows but four, spread over the tween's length: 10 rows
        // of width 100 move 600 units over 20 s, 30 units per second.
        float endAmount = (Grid.transform.childCount-4)*Grid.cellWidth;
        float diff = endAmount*Time.unscaledDeltaTime/(Grid.transform.childCount*2);
        ScrollView.MoveRelative(-diff * Vector3.right);
    }

    private void OnDisable()
    {
        if (m_tickerTween != null)
        {
            m_tickerTween.Kill();
        }
    }
}

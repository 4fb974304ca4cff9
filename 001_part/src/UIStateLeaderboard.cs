using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The drivers ranked by their driver points, around the player's place; back returns to the
/// screen it was opened from.
/// </summary>
public class UIStateLeaderboard : IUIStateBehaviour
{
    public PRButton BackButton;
    public GameObject ResultDelegatePrefab;
    public UIGrid ResultGrid;

    private readonly List<GameObject> m_rows = new List<GameObject>();

    public override void Init()
    {
        BackButton.ButtonClicked += Back;
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
        GameController.DriverRankingsView.FetchGlobalAllTime(GameController.Career.DriverPoints, RankingsFetched);
    }

    private void RankingsFetched(DriverRankings data)
    {
        // An answer after the screen has closed, or none at all, leaves the rows as they are.
        if (!gameObject.activeInHierarchy || data == null)
            return;
        m_rows.DestroyAndClear();
        int position = data.TheRestRangeStart;
        foreach (DriverRankingsItem item in data.TheRest)
        {
            GameObject row = NGUITools.AddChild(ResultGrid.gameObject, ResultDelegatePrefab);
            row.name = (1000 + position).ToString();
            row.GetComponent<RaceResultDelegate>().SetData(position + ".", item.PlayerName, item.Flag,
                Mathf.RoundToInt(item.DriverPoints).ToString(), item.PlayerId == GameController.Career.PlayerId);
            m_rows.Add(row);
            position++;
        }
        ResultGrid.Reposition();
    }

    public override void Deactivate()
    {
        m_rows.DestroyAndClear();
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        GameController.UI.ToPreviousState();
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        if (!isOnline)
            GameController.UI.ToPreviousState();
    }
}

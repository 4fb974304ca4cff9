using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The drivers ranked by their driver points, around the player's place; back returns to the
/// screen it was opened from. Area filter 0, 1, 2 is global, local or friends; time filter 0 or 1
/// is all time or daily, kept in PlayerPrefs as BestTimes keeps its own.
/// </summary>
public class UIStateLeaderboard : IUIStateBehaviour
{
    public PRButton BackButton;
    public GameObject ResultDelegatePrefab;
    public UIGrid ResultGrid;
    public RadioButton AreaFilter;
    public RadioButton TimeFilter;

    private readonly List<GameObject> m_rows = new List<GameObject>();

    public override void Init()
    {
        BackButton.ButtonClicked += Back;
        AreaFilter.SelectionChanged += AreaFilterChanged;
        TimeFilter.SelectionChanged += TimeFilterChanged;
    }

    private void AreaFilterChanged(int index)
    {
        PlayerPrefs.SetInt("areaFilterLeaderboard", index);
        PlayerPrefs.Save();
        Fetch();
    }

    private void TimeFilterChanged(int index)
    {
        PlayerPrefs.SetInt("timeFilterLeaderboard", index);
        PlayerPrefs.Save();
        Fetch();
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
        AreaFilter.Select(PlayerPrefs.GetInt("areaFilterLeaderboard", 0));
        TimeFilter.Select(PlayerPrefs.GetInt("timeFilterLeaderboard", 0));
        Fetch();
    }

    private void Fetch()
    {
        int area = PlayerPrefs.GetInt("areaFilterLeaderboard", 0);
        int time = PlayerPrefs.GetInt("timeFilterLeaderboard", 0);
        float points = GameController.Career.DriverPoints;
        DriverRankingsView view = GameController.DriverRankingsView;
        // An answer for a filter that is no longer chosen is dropped.
        CloudStorage.RequestHandle<DriverRankings>.RequestCompleted<DriverRankings> answer = data => {
            if (area == PlayerPrefs.GetInt("areaFilterLeaderboard", 0) && time == PlayerPrefs.GetInt("timeFilterLeaderboard", 0))
                RankingsFetched(data);
        };
        if (area == 0)
        {
            if (time == 0) view.FetchGlobalAllTime(points, answer); else view.FetchGlobalDaily(points, answer);
        }
        else if (area == 1)
        {
            if (time == 0) view.FetchLocalAllTime(points, answer); else view.FetchLocalDaily(points, answer);
        }
        else
        {
            if (time == 0) view.FetchFriendsAllTime(points, answer); else view.FetchFriendsDaily(points, answer);
        }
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

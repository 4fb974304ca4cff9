/*
 * Shows a leaderboard of best times for the current race, filtered by area (global, local or
 * friends) and by period (all-time or daily). Both filter choices are kept in PlayerPrefs, which
 * both builds each request and judges whether a reply still applies. Activate and each
 * radio-button change call FetchWithCurrentFilter, which sends one of six BestRaceTimesView
 * requests. Each callback drops its data unless the stored filters still match; otherwise
 * RefreshList rebuilds the rows and scrolls toward the player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIStateBestTimes : IUIStateBehaviour {

    public PRButton BackButton;
    public GameObject ResultDelegatePrefab;
    public UIGrid MyResultGrid;
    public UIScrollView ScrollView;
    public UILabel Title;
    public RadioButton AreaFilter;
    public RadioButton TimeFilter;
    public Ads Ads;
    public AsyncLabel WaitSpinner;

    /// <summary>
    /// Rows spawned by RefreshList; destroyed on every rebuild and on Deactivate.
    /// </summary>
    private List<GameObject> m_results;

    /// <summary>
    /// Rank of the player's row in the latest rebuild, set by SpawnResult; it is -1 when the player
    /// appears unnumbered after the ellipsis row.
    /// </summary>
    private int m_playerPosition;

    public override void Init() {
        BackButton.ButtonClicked += BackClicked;
        AreaFilter.SelectionChanged += AreaFilterChanged;
        TimeFilter.SelectionChanged += TimeFilterChanged;
    }

    private void AreaFilterChanged(int index) {
        // Stored before fetching because the reply callbacks compare against the stored value, so
        // a late reply for the previous filter is ignored.
        PlayerPrefs.SetInt("areaFilterBestTimes", index);
        PlayerPrefs.Save();
        FetchWithCurrentFilter();
    }

    private void TimeFilterChanged(int index) {
        PlayerPrefs.SetInt("timeFilterBestTimes", index);
        PlayerPrefs.Save();
        FetchWithCurrentFilter();
    }

    private void BackClicked() {
        GameController.UI.ChangeState(UIController.State.RaceOutro);
    }

    /// <summary>
    /// Each callback passes its own pair, matching the case in Fetch that registers it: area 0, 1
    /// or 2, and time 0 for all-time or 1 for daily.
    /// </summary>
    public void GlobalAllTimeUpdated(BestRaceTimes data) {
        if (CheckFilterMatch(0, 0)) {
            RefreshList(data);
        }
    }

    public void GlobalDailyUpdated(BestRaceTimes data) {
        if (CheckFilterMatch(0, 1)) {
            RefreshList(data);
        }

    }

    public void LocalAllTimeUpdated(BestRaceTimes data) {
        if (CheckFilterMatch(1, 0)) {
            RefreshList(data);
        }
    }

    public void LocalDailyUpdated(BestRaceTimes data) {
        if (CheckFilterMatch(1, 1)) {
            RefreshList(data);
        }

    }

    public void FriendsAllTimeUpdated(BestRaceTimes data) {
        if (CheckFilterMatch(2, 0)) {
            RefreshList(data);
        }
    }

    public void FriendsDailyUpdated(BestRaceTimes data) {
        if (CheckFilterMatch(2, 1)) {
            RefreshList(data);
        }
    }

    private bool CheckFilterMatch(int areaFilter, int timeFilter) {
        if (areaFilter != PlayerPrefs.GetInt("areaFilterBestTimes", 0)) {
            return false;
        }
        if (timeFilter != PlayerPrefs.GetInt("timeFilterBestTimes", 0)) {
            return false;
        }
        return true;
    }

    private void RefreshList(BestRaceTimes data) {
        if (!gameObject.activeInHierarchy) {
            return;
        }

        // A null reply keeps the old rows and shows a message in the spinner label instead.
        if (data == null) {
            Debug.Log("Offline? No best times data");
            WaitSpinner.SetText("No server connection");
            return;
        }

        if (m_results == null) {
            m_results = new List<GameObject>();
        }

        GOTools.DestroyAndClear(m_results);
        // The player's rank is that of this list, none until its row is made.
        m_playerPosition = 0;

        RaceController raceController = GameController.RaceController;

        MyResultGrid.Reposition();
        ScrollView.ResetPosition();
        WaitSpinner.SetText(string.Empty);
        // Rows are numbered from the first rank the reply covers, so a slice starting at rank 120
        // labels its first row 120.
        var pos = data.TheRestRangeStart;


        foreach (BestRaceTimesItem item in data.TheRest) {
            var beingUs = item.PlayerId == raceController.Career.PlayerId;
            // With a list from rank 1 of more than 50 entries, pos equals the count only at the
            // last entry: with 51 entries, ranks 1 to 50 are numbered and pos is 51 at the last
            // one. That entry is shown only if it is the player, as an unnumbered ". . ." row
            // followed by an unnumbered player row.
            if (pos == data.TheRest.Count && data.TheRestRangeStart == 1 && data.TheRest.Count > 50) {
                if (beingUs) {
                    m_results.Add(SpawnResult(MyResultGrid.gameObject, -1, ". . .", "", -1f, false));
                    m_results.Add(SpawnResult(MyResultGrid.gameObject, -1, item.PlayerName, item.Flag, item.Time, beingUs));
                }
            } else {
                m_results.Add(SpawnResult(MyResultGrid.gameObject, pos++, item.PlayerName, item.Flag, item.Time, beingUs));
            }

        }

        MyResultGrid.Reposition();
        ScrollView.ResetPosition();

        if (m_playerPosition > 3) {
            // Turns the rank into a row offset: from rank 1 with the player at 20, offset 4 gives
            // 16; a slice from rank 120 with the player at 130 gives 10.
            var offset = Mathf.Max(4, data.TheRestRangeStart);
            ScrollToItem(m_playerPosition - offset);
        }
    }

    private void Fetch(int areaFilter, int timeFilter) {
        var raceController = GameController.RaceController;
        var currentTime = raceController.Career.GetBestFinishTime(raceController.CurrentRace.RaceId);
        switch (areaFilter) {
            case 0: //..global
                if (timeFilter == 0) {
                    GameController.BestRaceTimesView.FetchGlobalAllTime(
                        raceController.CurrentRace.RaceId, currentTime, GlobalAllTimeUpdated);
                } else {
                    GameController.BestRaceTimesView.FetchGlobalDaily(
                        raceController.CurrentRace.RaceId, currentTime, GlobalDailyUpdated);
                }
                break;

            case 1: //..local
                if (timeFilter == 0) {
                    GameController.BestRaceTimesView.FetchLocalAllTime(
                        raceController.CurrentRace.RaceId, currentTime, LocalAllTimeUpdated);
                } else {
                    GameController.BestRaceTimesView.FetchLocalDaily(
                        raceController.CurrentRace.RaceId, currentTime, LocalDailyUpdated);
                }
                break;
            case 2: //..friends
                if (timeFilter == 0) {
                    GameController.BestRaceTimesView.FetchFriendsAllTime(
                        raceController.CurrentRace.RaceId, currentTime, FriendsAllTimeUpdated);
                } else {
                    GameController.BestRaceTimesView.FetchFriendsDaily(
                        raceController.CurrentRace.RaceId, currentTime, FriendsDailyUpdated);
                }
                break;
        }
    }

    private void FetchWithCurrentFilter() {
        var areaFilter = PlayerPrefs.GetInt("areaFilterBestTimes", 0);
        var timeFilter = PlayerPrefs.GetInt("timeFilterBestTimes", 0);
        Fetch(areaFilter, timeFilter);
    }

    public override void Activate() {
        Ads.Show();
		// Activated before fetching, since RefreshList discards replies while the object is
		// inactive.
		gameObject.SetActive(true);

        AreaFilter.Select(PlayerPrefs.GetInt("areaFilterBestTimes", 0));
        TimeFilter.Select(PlayerPrefs.GetInt("timeFilterBestTimes", 0));

        FetchWithCurrentFilter();
    }

    private GameObject SpawnResult(GameObject parent, int count, string name, string flag, float time, bool isPlayer) {
        var result = NGUITools.AddChild(parent, ResultDelegatePrefab);
        // Ranks 0 to 8999 give four-digit names whose string order matches rank order; unnumbered
        // rows get "999".
        result.name = (1000 + count).ToString();
        var position = count + ".";
        if (count < 0) {
            position = "";
        }
        var sTime = TimeFormatter.FormatTime(time);
        if (time < 0) {
            sTime = ". . .";
        }
        result.GetComponent<RaceResultDelegate>().SetData(position, name, flag, sTime, isPlayer);
        if (isPlayer) {
            m_playerPosition = count;
        }

        return result;
    }

    private void ScrollToItem(int index) {
        // The view moves by (index - 4) rows from its current position, so index 16 scrolls 12
        // rows, and the upper bound stops four rows short of the end.
        index = Mathf.Clamp(index, 4, MyResultGrid.transform.childCount - 4);
        float y = ScrollView.transform.localPosition.y + (index - 4) * MyResultGrid.cellHeight;
        SpringPanel.Begin(ScrollView.gameObject, y * Vector3.up, 10.0f);
    }

    public override void Deactivate() {
        if (m_results != null) {
            foreach (GameObject result in m_results) {
                NGUITools.Destroy(result);
            }
            m_results.Clear();
        }

        gameObject.SetActive(false);
    }

    public override void Back() {
        BackClicked();
    }

    /// <summary>
    /// Either way the race is reset and the home planet entered; only the target state differs.
    /// </summary>
    public override void ConnectionStateChanged(bool isOnline) {
        if (!isOnline) {
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        } else {
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.Home);
        }
    }
}

/*
 * Shows, refills and hides the cup panel: Show activates it and calls SwitchTo, which rewrites the
 * three labels, and InstantHide deactivates it and clears IsShown.
 */
using UnityEngine;

/// <summary>
/// The panel about the selected cup: its name, races and prize.
/// </summary>
public class TournamentInfo : MonoBehaviour
{
    public UILabel Title;
    public UILabel Races;
    public UILabel Prize;

    public bool IsShown { get; private set; }

    public void Show(TournamentParameters tp)
    {
        IsShown = true;
        gameObject.SetActive(true);
        SwitchTo(tp);
    }

    public void SwitchTo(TournamentParameters tp)
    {
        Title.text = tp.Name;
        string races = string.Empty;
        foreach (string raceId in tp.RaceIds)
        {
            RaceParameters race = GameController.Races.GetRace(raceId);
            // A race that cannot be found is listed by its id instead of its name.
            races += (race != null ? race.Name : raceId) + "\n";
        }
        // Every name gets a trailing newline, so the last one is trimmed.
        Races.text = races.TrimEnd('\n');
        Prize.text = Scoring.NodePrize(tp).ToString();
    }

    public void Hide()
    {
        InstantHide();
    }

    public void InstantHide()
    {
        IsShown = false;
        gameObject.SetActive(false);
    }
}

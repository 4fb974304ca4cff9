/*
 * Fills one race row and sets its button sprite, text, price and daily-challenge marker from the
 * career state. SetData stores the race, runs RefreshLockState, then fills the name, reverse flag,
 * laps and icon, and hooks the OK button's click to RaceSelected. RaceSelected forwards the race
 * through Selected only when m_isEnabled is set, and RefreshLockState is what sets that flag.
 * RefreshLockState can run again later to re-read ownership and XP.
 */
using UnityEngine;
using ProtoBuf.Meta;

public class QuickPlayTrackDelegate : MonoBehaviour 
{
    public delegate void OnSelect(RaceParameters tp);
    public OnSelect Selected;

    public UILabel Race;
    public GameObject Reverse;
    public UILabel Laps;
    public PRButton OK;
    public UITexture Icon;
    public GameObject PriceLabel;
    public GameObject DailyChallengeIndicator;
    public UILabel Price;
    public UILabel ButtonText;
    public UISprite ButtonBackground;

    private RaceParameters m_data;
    private bool m_isEnabled;

    /// <summary>
    /// Only an unowned planet disables selection. XP-locked rows stay enabled so PlanetRacesList
    /// can show the XP tip.
    /// </summary>
    public void RefreshLockState()
    {
       
        // Set back to true on every call, so a row whose planet has since been bought becomes
        // selectable again.
        m_isEnabled = true;

        RaceController rc = GameController.RaceController;

        if (!rc.Career.IsPlanetOwned(m_data.PlanetId))
        {
            m_isEnabled = false;
            ButtonBackground.spriteName = "button_select_disabled";
        }
        else if (rc.Career.XPLevel < m_data.RequiredXPLevel)
        {
            ButtonBackground.spriteName = "button_select_disabled";
        }
        else if (!rc.Career.IsTrackOwned(m_data.Id))
        {
            ButtonBackground.spriteName = "button_preview_track";
        }
        else
        {
            ButtonBackground.spriteName = "button_select_track";
        }

        // Computed once here and reused by the button-text choice below.
        int price = Scoring.RacePrice(m_data);

        // No price is shown for owned or free tracks.
        if (rc.Career.IsTrackOwned(m_data.Id))
        {
            PriceLabel.SetActive(false);
        }
        else if(price == 0)
        {
            PriceLabel.SetActive(false);
        }
        else
        {
            PriceLabel.SetActive(true);
            Price.text = Scoring.RacePrice(m_data).ToString();
        }

        DailyChallengeIndicator.gameObject.SetActive(false);

        // The XP lock wins, so a locked track reads "Lvl 5" for level 5 even if it is owned. Owned
        // or free tracks read "Race", and the rest read "Preview".
        if (rc.Career.XPLevel < m_data.RequiredXPLevel)
        {
            ButtonText.text = "Lvl " + m_data.RequiredXPLevel;
        }
        else if (rc.Career.IsTrackOwned(m_data.Id) || price == 0)
        {
            ButtonText.text = "Race";

            if (rc.Career.IsTrackOwned(m_data.Id))
            {
                // The marker shows only on owned tracks whose daily challenge countdown has
                // reached zero or below.
                DailyChallengeIndicator.gameObject.SetActive(rc.Career.SecondsTillNextDailyChallenge(m_data.Id) <= 0);
            }
        }
        else
        {
            ButtonText.text = "Preview";
        }
    }

    private void DailyTriggered()
    {
        DailyChallengeIndicator.gameObject.SetActive(true);
    }

    /// <summary>
    /// m_data must be set before RefreshLockState reads it.
    /// </summary>
    public void SetData(RaceParameters tp)
    {
        m_data = tp;

        RefreshLockState();

       

        Reverse.SetActive(tp.IsReverse);
        Race.text = tp.Name;
        PlanetParameters pp = GameController.PlanetDatabase.GetPlanet(tp.PlanetId);
        Laps.text = "laps: " + tp.LapCount;

        // The icon is keyed by TrackId, not Id.
        Texture t = Resources.Load<Texture>("Races/" + tp.TrackId);
        if (t == null)
            t = Resources.Load<Texture>("Races/icon_missing");

        Icon.mainTexture = t;

        OK.ButtonClicked += RaceSelected;

    }

    public void RaceSelected()
    {
        // Selected may have no subscribers. Rows on an unowned planet drop the click.
        if (Selected != null && m_isEnabled)
        {
            Selected(m_data);
        }
    }
}

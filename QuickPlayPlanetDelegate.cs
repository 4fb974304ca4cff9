/*
 * Displays one planet card in a scrolling list. SetData loads its icon, title and combined price
 * and picks a button state, and Update enlarges the icon as the card nears one point of the scroll
 * view. Both a click on the card and the select button raise Selected with this card. RefreshState
 * chooses between an XP lock, an owned state with the button hidden, and a purchase offer.
 */
using UnityEngine;

public class QuickPlayPlanetDelegate : MonoBehaviour 
{
    public UITexture Icon;
    public GameObject PurchaseStuff;
    public UILabel Price;
    public PRButton SelectButton;
    public UILabel Title;
    public UISprite ButtonBackground;
    public TweenScale ClickAnimation;

    public PlanetParameters Parameters;
    /// <summary>
    /// Null until SetData runs, which keeps Update from scaling the icon before then.
    /// </summary>
    private Transform m_scrollView;

    public delegate void OnSelect(QuickPlayPlanetDelegate item);
    public OnSelect Selected;

    private void Start()
    {
        SelectButton.ButtonClicked += Preview;
    }

    private void Update()
    {
        if (m_scrollView != null)
        {
            ScaleBasedOnScreenPosition();
        }
    }

    private void ScaleBasedOnScreenPosition()
    {
        // Card position plus scroll offset gives the card's place in view, shifted by 200 so that
        // the peak lies where that sum is -200.
        float screenPos = transform.localPosition.x + m_scrollView.localPosition.x + 200f;
        screenPos = Mathf.Clamp(screenPos, -500f, 500f)/500f;
        // Scale falls linearly from 1.2 at the peak to 1.0 at 500 units away or more; a sum of 50
        // gives 250 / 500 = 0.5 and a scale of 1.1.
        float scale = 1f + 0.2f*(1f - Mathf.Abs(screenPos));

        Icon.transform.localScale = scale*Vector3.one;
    }

    public void Highlight(bool isHighlighted)
    {
        if (isHighlighted)
        {
            // A highlighted card hides its button; removing the highlight restores whatever
            // RefreshState decides.
            SelectButton.gameObject.SetActive(false);
        }
        else
        {
            RefreshState();
        }
    }

    public void RefreshState()
    {
        int playerLevel = GameController.Races.GetXPLevelForPlanet(Parameters.Id);
        // The XP check comes first, so a planet above the player's level shows the lock even when
        // it is owned.
        if (playerLevel > GameController.Career.XPLevel)
        {
            SetXPLockState(playerLevel);
        }
        else if (GameController.Career.IsPlanetOwned(Parameters.Id))
        {
            SetSelectState();
        }
        else
        {
            SetPurchaseState();
        }
    }

    private void SetPurchaseState()
    {
        PurchaseStuff.SetActive(true);
        SelectButton.gameObject.SetActive(true);
        SelectButton.ChangeLabel("Preview");
        ButtonBackground.spriteName = "button_preview_track";
    }

    private void SetSelectState()
    {
        PurchaseStuff.SetActive(false);
        SelectButton.gameObject.SetActive(false);
    }

    private void SetXPLockState(int level)
    {
        PurchaseStuff.SetActive(false);
        SelectButton.gameObject.SetActive(true);
        SelectButton.ChangeLabel("Lvl " + level);
        ButtonBackground.spriteName = "button_select_disabled";
    }

    public void SetData(PlanetParameters pp, Transform scrollView)
    {
        Parameters = pp;

        Texture t = Resources.Load<Texture>("Races/" + pp.Id);
        // A planet without its own race texture falls back to a placeholder icon.
        if (t == null)
            t = Resources.Load<Texture>("Races/icon_missing");

        Icon.mainTexture = t;

        Icon.MakePixelPerfect();

        Title.text = pp.Name;

        // The shown price is the planet price plus, when the planet has a default race, that
        // race's price.
        int price = Scoring.PlanetPrice(pp.Id);

        RaceParameters defaultParams = GameController.Races.GetDefaultRaceForPlanet(pp.Id);
        if (defaultParams != null)
        {
            price += Scoring.RacePrice(defaultParams);
        }

        Price.text = price.ToString();

        Highlight(false);
        RefreshState();

        m_scrollView = scrollView;
    }

    private void OnClick()
    {
        if (Selected != null)
        {
            Selected(this);
        }
    }

    private void Preview()
    {
        if (Selected != null)
        {
            Selected(this);
        }
    }
}

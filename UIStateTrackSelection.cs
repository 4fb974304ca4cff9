/*
 * Drives the quick-play screen where the player scrolls a grid of planets and picks one to race
 * on. Activate builds the planet items on first use and refreshes them on later visits. Each
 * item's Selected event leads to PlanetSelected, which either blocks the choice for low XP, starts
 * a race straight away for an unowned planet, or opens the race list for an owned one.
 * m_selectedPlanet records which planet has its race list open; Unselect, the back button and long
 * drags clear it.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStateTrackSelection : IUIStateBehaviour
{
	public PRButton BackButton;
	public ScoreHeader ScoreHeader;
	public GameObject PlanetDelegate;
	public UIGrid PlaneGrid;
	public UIScrollView ScrollView;
	
	public PlanetRacesList PlanetRaces;
	
	private QuickPlayPlanetDelegate m_selectedPlanet = null;
	private List<GameObject> m_tracks;
	
	private List<GameObject> m_planets;

	/// <summary>
	/// Scroll view x position at the end of the previous drag; starts at 0.
	/// </summary>
	private float m_prevPosition;

    public override void Init()
    {
		BackButton.ButtonClicked += BackClicked;
		ScrollView.onDragFinished += OnDragFinished;
    }
	
	private void BackClicked()
	{
		// Back first closes an open race list and only leaves the screen when none is open.
		if (PlanetRaces.IsShown)
		{
			Unselect();
			return;
		}
		
		var raceController = GameController.RaceController;
		raceController.EnterHomePlanet(UIController.State.Home);
	}
	
	private void InitPlanetList()
	{
		m_planets = new List<GameObject>();
		
		// The planet items are spawned only after this reposition, so NGUI lays out the new
		// children later.
		PlaneGrid.Reposition();
		ScrollView.ResetPosition();
		
		foreach(var parameters in PlanetDatabase.Instance.Model)
		{
			m_planets.Add(SpawnItemPlanet(parameters));
		}
	}
	
	private GameObject SpawnItemPlanet(PlanetParameters pp)
	{
		var planet = NGUITools.AddChild(PlaneGrid.gameObject, PlanetDelegate);
		// Offsetting by 100000 gives six-digit names for prices 0 to 899999, so the names also
		// sort by price as strings: a price of 500 gives "100500", which sorts before 2000's
		// "102000".
		planet.name = (100000+Scoring.PlanetPrice(pp.Id)).ToString();
		
		var planetDelegate = planet.GetComponent<QuickPlayPlanetDelegate>();
		planetDelegate.SetData(pp, ScrollView.transform);
		planetDelegate.Selected += PlanetSelected;

		return planet;
	}
	
	private void OnDragFinished()
	{
		var scroll = ScrollView.transform.localPosition.x - m_prevPosition;
		m_prevPosition = ScrollView.transform.localPosition.x;
		// A drag that moved the view by more than 20 units since the last drag closes the
		// selection. For example, from 0 to -35 it closes, but from 0 to -15 it does not.
		if (Mathf.Abs(scroll) > 20 && m_selectedPlanet != null)
		{
			Unselect();
		}
	}
	
	private void PlanetSelected(QuickPlayPlanetDelegate item)
	{
		// Tapping the selected planet again toggles it off.
		if (item == m_selectedPlanet)
		{
			Unselect();
		}
		else
		{
            // Planets above the career's XP level open the XP tip instead and leave the selection
            // and scroll unchanged.
            if(GameController.Races.GetXPLevelForPlanet(item.Parameters.Id) > GameController.RaceController.Career.XPLevel)
            {
            	GameController.UI.ChangeState(UIController.State.XPTip);
                return;
            }
            MoveScrollView(item.transform.localPosition.x);
			// An unowned planet goes straight into its default race, or does nothing if it has
			// none, and is never marked as selected.
			if(!GameController.Career.IsPlanetOwned(item.Parameters.Id))
			{
				var raceController = GameController.RaceController;
				RaceParameters defaultForPlanet = GameController.Races.GetDefaultRaceForPlanet(item.Parameters.Id);
				if(defaultForPlanet != null)
				{
					raceController.EnterRace(defaultForPlanet,false);
				}
			}
            else
			{
				if (m_selectedPlanet != null)
				{
					PlanetRaces.SwitchTo(item.Parameters.Id);
					m_selectedPlanet.Highlight(false);
				}
				else
				{
					PlanetRaces.Show(item.Parameters.Id);
				}
				m_selectedPlanet = item;
				m_selectedPlanet.Highlight(true);
			}
		}
	}
	
	private void Unselect()
	{
		PlanetRaces.Hide();
		if (m_selectedPlanet != null)
		{
			m_selectedPlanet.Highlight(false);
		}
		m_selectedPlanet = null;
	}
	
	private void MoveScrollView(float x)
	{
		// This places the item 200 units left of the panel origin. An item at x = 600 moves the
		// panel to -800.
		float x2 = -x-200;
		SpringPanel.Begin(ScrollView.gameObject, x2 * Vector3.right, 8f);
	}

    public override void Activate()
    {
        gameObject.SetActive(true);
		ScoreHeader.Show();
		
		if (m_planets == null)
		{
			InitPlanetList();
		}
		else
		{
			foreach(var go in m_planets)
			{
				// Each item refreshes its track lock state if it has a track delegate, and its
				// planet state otherwise.
				var track = go.GetComponent<QuickPlayTrackDelegate>();
				if (track != null)
				{
					track.RefreshLockState();
				}
				else
				{
					var planet = go.GetComponent<QuickPlayPlanetDelegate>();
					if (planet != null)
					{
						planet.RefreshState();
					}
				}
			}
		}
		
		if(gameObject.GetComponent<MenuCameraAnimator>() != null)
		{
			gameObject.GetComponent<MenuCameraAnimator>().AnimatedLookUp(null);
		}
	
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        BackClicked();
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        // Going offline leaves for the offline welcome screen from any selection state.
        if (!isOnline)
		{
			GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
		}
    }
}

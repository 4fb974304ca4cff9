/*
 * Shows the races of one planet as rows in a grid, sliding them in one after another and out
 * together. m_busy is set while either animation runs and makes Show, SwitchTo and Hide return
 * early. SwitchTo therefore hides the current rows and calls Show for the new planet only once the
 * hide has finished. Rows live in m_races until ResetList destroys them, and InstantHide does the
 * same teardown without animation.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using ProtoBuf.Meta;
using UnityEngine;

public class PlanetRacesList : MonoBehaviour
{
    public GameObject RaceDelegate;
    public UIGrid Grid;
    public UIScrollView ScrollView;
    public bool IsShown = false;
    public GameObject RootGameObject;

    private List<GameObject> m_races;
    private bool m_busy = false;
    public ObjectSlider Background;

    private void OnEnable()
    {
        // Re-enabling refreshes the lock state of every existing row; before the first Show the
        // list is null and nothing happens.
        if (m_races != null)
        {
            foreach (var go in m_races)
            {
                go.GetComponent<QuickPlayTrackDelegate>().RefreshLockState();
            }
        }
    }

    public void Show(string planetId)
    {
        if (m_busy)
            return;

        // m_races must exist before rows are added; Init creates it only the first time.
        Init();

        RootGameObject.SetActive(true);

        // The background slides in only when coming from hidden; switching between planets keeps
        // it up, because IsShown stays true.
        if (!IsShown)
        {
            Background.Show();
        }
        //reset and add children
        List<RaceParameters> races = GameController.Races.GetRacesOfPlanet(planetId);

        Grid.Reposition();
        ScrollView.ResetPosition();

        foreach (var r in races)
        {
            m_races.Add(SpawnItemRace(r));
        }

        Grid.Reposition();
        ScrollView.ResetPosition();

        IsShown = true;

        StartCoroutine(AnimateShow());
    }

    private GameObject SpawnItemRace(RaceParameters tp)
    {
        GameObject go = NGUITools.AddChild(Grid.gameObject, RaceDelegate);
        QuickPlayTrackDelegate qptd = go.GetComponent<QuickPlayTrackDelegate>();
        qptd.SetData(tp);
        qptd.Selected += ItemSelected;

        // Rows start hidden so that AnimateShow can slide them in.
        go.GetComponent<ObjectSlider>().InstantHide();

        // RaceOrder 3 gives "100030"; names with the same digit count sort alphabetically in
        // RaceOrder, which sets the row order in a grid that sorts children by name.
        go.name = (100000 + 10 * tp.RaceOrder).ToString();

        return go;
    }

    private void ItemSelected(RaceParameters rp)
    {
        // A race above the player's career XP level opens the XP tip instead of being entered.
        if (GameController.RaceController.Career.XPLevel < rp.RequiredXPLevel)
        {
            GameController.UI.ChangeState(UIController.State.XPTip);
        }
        else
        {
            GameController.RaceController.EnterRace(rp);
        }
    }

    public void SwitchTo(string planetId)
    {
        if (m_busy)
            return;

        StartCoroutine(AnimateHide(planetId));
    }

    private IEnumerator<object> AnimateShow()
    {
        m_busy = true;

        foreach (var go in m_races)
        {
            // The wait comes before each row, so six rows finish appearing 0.3 s after the start.
            yield return new WaitForSeconds(0.05f);
            go.GetComponent<ObjectSlider>().Show();
        }

        m_busy = false;
    }

    private IEnumerator<object> AnimateHide(string planetId)
    {
        m_busy = true;

        // A null planet means a full hide, so only then does the background leave.
        if (planetId == null)
            Background.Hide();

        foreach (var go in m_races)
        {
            go.GetComponent<ObjectSlider>().Hide();
        }

        // Fixed wait for the rows' hide animations before they are destroyed.
        yield return new WaitForSeconds(0.3f);

        // Cleared before Show, which would otherwise return at once because m_busy is still set.
        m_busy = false;

        ResetList();

        if (planetId == null)
        {
            RootGameObject.SetActive(false);
            IsShown = false;
        }
        else
        {
            Show(planetId);
        }
    }

    public void Hide()
    {
        if (m_busy || !IsShown)
            return;

        StartCoroutine(AnimateHide(null));
    }

    public void InstantHide()
    {
        if (!IsShown)
            return;

        // A staggered show or hide still running would walk the rows cleared below.
        StopAllCoroutines();
        // The stopped coroutine never reaches its own reset of m_busy.
        m_busy = false;
        Background.InstantHide();
        foreach (var go in m_races)
        {
            go.GetComponent<ObjectSlider>().InstantHide();
        }

        ResetList();

        RootGameObject.SetActive(false);
        IsShown = false;
    }

    public void Init()
    {
        if (m_races == null)
        {
            m_races = new List<GameObject>();
        }
    }

    public void ResetList()
    {
        foreach (var race in m_races)
        {
            // Unparenting takes the row out of the grid at once, since destroying the object is
            // deferred, so a following Reposition no longer lays it out.
            race.transform.parent = null;
            NGUITools.Destroy(race);
        }
        m_races.Clear();
    }
}

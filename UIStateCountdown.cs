/*
 * Drives the pre-race countdown screen. Activate waits for three readiness signals, counted in
 * m_readySignals: race ready, camera ready, and the waiting-for-players panel finishing (or being
 * skipped on a retry). Once all three have arrived, StartIfReady either shows tutorial tooltips or
 * starts the number sequence. Next then runs once a second, showing each number, pulling
 * configured objects under this screen at matching steps, and starting the race after the last
 * number. Moved objects go back to their recorded parents when the tooltips close or when
 * Deactivate runs.
 */
using System;
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;

public class UIStateCountdown : IUIStateBehaviour
{
    /// <summary>
    /// Objects to pull under this screen and activate when the countdown reaches step OnNumber.
    /// </summary>
    [Serializable]
    public class CountDownEnabler
    {
        /// <summary>
        /// Compared with m_index in Next, and checked for 4 by the tutorial tooltip code.
        /// </summary>
        public int OnNumber;
        public GameObject[] ToEnable;
        [HideInInspector]
        public bool IsEnabled;
        /// <summary>
        /// Holds the parent each ToEnable entry had before it was moved, in the same order, so
        /// restoring can pair them by index.
        /// </summary>
        [HideInInspector]
        public List<Transform> PreviousParents = new List<Transform>();
    }

    public List<GameObject> Numbers;
    public Ads Ads;
    public CountDownEnabler[] CountDownEnablers;
    public WaitingForPlayers WaitingForPlayers;
    public GameObject ToolTipPrefab;
    public Transform Boost;
    public Transform Right;
    public Transform Left;
    public Transform Damage;
    public Transform VehicleHUD;

    /// <summary>
    /// Counts readiness signals; the countdown starts once it exceeds 2.
    /// </summary>
    private int m_readySignals;
    /// <summary>
    /// Index of the next number to show; reaching Numbers.Count ends the countdown.
    /// </summary>
    private int m_index = 0;
    private bool m_countdownReady = false;
    private GameObject m_toolTips;

    /// <summary>
    /// If the race is not ready here, it only logs an error and the screen stays in this state.
    /// </summary>
    void DelayedGo()
    {
        m_countdownReady = true;
        if (GameController.RaceController.IsRaceReady())
        {
            GameController.RaceController.Go();
            GameController.UI.ChangeState(UIController.State.RacePlaying);
        }
        else
        {
            Debug.LogError("NO GO");
        }
    }

    /// <summary>
    /// Handles race readiness, whether it was already ready in Activate or arrived later through
    /// the RaceReady event.
    /// </summary>
    private void OnRaceReady()
    {
        m_readySignals++;
        GameController.RaceController.RaceGhostsToStartLine();
        // On a retry the other two signals may both have come first.
        StartIfReady();
        // Only on a first attempt does the waiting panel get the ghost cars; on a retry Activate
        // has already counted this signal.
        if (GameController.RaceController.CurrentRaceResults.RetryCount == 0)
        {
            WaitingForPlayers.SetData(GameController.RaceController.RaceGhostCars, WaitingPlayersReady);
        }
    }

    void ShowToolTips()
    {
        foreach( CountDownEnabler enabler in CountDownEnablers )
        {
            if( enabler.OnNumber == 4 )
            {
                ReparentToThis(enabler);
            }
        }

        // Builds the tooltips from the prefab and parks each pointer under its matching anchor at
        // zero local offset.
        m_toolTips = NGUITools.AddChild(gameObject, ToolTipPrefab);
        m_toolTips.GetComponent<ToolTips>().Boost.SetParent(Boost);
        m_toolTips.GetComponent<ToolTips>().Boost.localPosition = Vector3.zero;
        m_toolTips.GetComponent<ToolTips>().Right.SetParent(Right);
        m_toolTips.GetComponent<ToolTips>().Right.localPosition = Vector3.zero;
        m_toolTips.GetComponent<ToolTips>().Left.SetParent(Left);
        m_toolTips.GetComponent<ToolTips>().Left.localPosition = Vector3.zero;
        m_toolTips.GetComponent<ToolTips>().Damage.SetParent(Damage);
        m_toolTips.GetComponent<ToolTips>().Damage.localPosition = Vector3.zero;
        m_toolTips.GetComponent<ToolTips>().VehicleHUD.SetParent(VehicleHUD);
        m_toolTips.GetComponent<ToolTips>().VehicleHUD.localPosition = Vector3.zero;
        m_toolTips.GetComponent<ToolTips>().Background.SetAnchor(gameObject);
        // Closing the tips resumes the countdown through ContinueToCountdown.
        m_toolTips.GetComponent<ToolTips>().TipsClosed += ContinueToCountdown;
    }

    void ContinueToCountdown()
    {
        // Step-4 objects are restored first, so that Next can move them again at step 4 with an
        // empty PreviousParents list.
        foreach( CountDownEnabler enabler in CountDownEnablers )
        {
            if( enabler.OnNumber == 4 )
            {
                ReparentToOriginal(enabler);
            }
        }

        StartCountdownAnimation();
    }

    public override void Init()
    {
    }

    public override void Activate()
    {
        AudioManager.PlayMusic("gameLoop", true);
        gameObject.SetActive(true);
        ResetNumbers();
        m_readySignals = 0;

        // On the first attempt the waiting panel must report in; on a retry its signal is counted
        // immediately.
        if (GameController.RaceController.CurrentRaceResults.RetryCount == 0)
        {
            WaitingForPlayers.Reset();
            WaitingForPlayers.gameObject.SetActive(true);
        }
        else
        {
            WaitingPlayersReady();
        }

        // Counts the race signal now if the race is already ready, or defers it to the event.
        if (GameController.RaceController.IsRaceReady())
        {
            OnRaceReady();
        }
        else
        {
            GameController.RaceController.RaceReady += OnRaceReady;
        }

        GameController.RaceController.CameraReady += CameraReady;

        GameController.RaceController.StartCountdown();
        Ads.Hide();
    }

    void ResetNumbers()
    {
        foreach (GameObject obj in Numbers)
        {
            obj.SetActive(false);
        }
    }

    public override void Deactivate()
    {
        foreach( CountDownEnabler enabler in CountDownEnablers )
        {
            ReparentToOriginal(enabler);
        }

        gameObject.SetActive(false);
        // Removing a handler that was never added is a no-op, so this is harmless when the race
        // was already ready on activation.
        GameController.RaceController.RaceReady -= OnRaceReady;
        GameController.RaceController.CameraReady -= CameraReady;
    }

    public override void Back()
    {
    }

    private void StartIfReady()
    {
        if (m_readySignals > 2)
        {
            WaitingForPlayers.gameObject.SetActive(false);
            // The tutorial shows tooltips first and starts the countdown only after they close.
            if( GameController.RaceController.IsTutorial )
            {
                ShowToolTips();
            }
            else
            {
                StartCountdownAnimation();
            }
             
        }
    }

    private void CameraReady()
    {
        m_readySignals++;
        StartIfReady();
    }

    private void WaitingPlayersReady()
    {
        m_readySignals++;
        StartIfReady();
        var rc = GameController.RaceController;

        if ( rc.IsTournament )
        {
            GameController.RaceController.ShowTopGhostIndicators();
        }
    }

    private void SpawnTopGhostIndicators()
    {
        var rc = GameController.RaceController;
    }

    void StartCountdownAnimation()
    {
        m_index = 0;
        m_countdownReady = false;
        // The first tick comes after 0.01s, then one tick every second.
        InvokeRepeating("Next", .01f, 1f);
    }

    void Next()
    {
        if (m_index > 0)
        {
            Numbers[m_index - 1].SetActive(false);
        }

        CountDownEnabler enabler = null;
        // If several enablers share a number, the last one in the array wins.
        foreach (CountDownEnabler countEnabler in CountDownEnablers)
        {
            if (m_index == countEnabler.OnNumber)
            {
                enabler = countEnabler;
            }
        }

        if (enabler != null)
        {
            ReparentToThis(enabler);
            foreach( GameObject enable in enabler.ToEnable )
            {
                enable.SetActive(true);
            }
        }

        // With four numbers, ticks 0 to 3 each show a number, and the fifth tick (m_index 4) hides
        // the last one, plays "cd_4" and starts the race.
        if (m_index < Numbers.Count)
        {
            AudioManager.PlaySfx("cd_" + m_index, true, -1);
            AnimateNumber(Numbers[m_index]);
            m_index++;
        }
        else
        {
            AudioManager.PlaySfx("cd_" + m_index, true, -1);
            CancelInvoke("Next");
            DelayedGo();
        }
    }
    
    void AnimateNumber(GameObject go)
    {
        go.SetActive(true);
        TweenParms parms = new TweenParms()
            .Prop("localScale", 1.4f * go.transform.localScale, false)
            .Ease(EaseType.EaseInCubic);
        // A From tween scales from 1.4 times the current scale down to the current scale over
        // 0.3s.
        HOTween.From(go.transform, 0.3f, parms);
    }

    void ReparentToThis( CountDownEnabler enabler )
    {
        if( enabler == null ) return;
        enabler.IsEnabled = true;
        for( int i = 0; i < enabler.ToEnable.Length; i++ )
        {
            GameObject go = enabler.ToEnable[i];
            Transform t = go.transform.parent;
            enabler.PreviousParents.Add(t);
            // The true argument keeps the object's world position while changing its parent.
            go.transform.SetParent(gameObject.transform, true);
            go.SetActive(true);
        }
    }

    void ReparentToOriginal( CountDownEnabler enabler )
    {
        // The IsEnabled guard lets Deactivate restore every enabler, skipping those that were
        // never moved.
        if( !enabler.IsEnabled ) return;
        enabler.IsEnabled = false;
        for( int i = 0; i < enabler.ToEnable.Length; i++ )
        {
            GameObject go = enabler.ToEnable[i];
            Transform t = enabler.PreviousParents[i].transform;
            go.transform.parent = t;
        }
        enabler.PreviousParents.Clear();
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        // Either way the countdown stops and the race resets; only the home state differs between
        // offline and online.
        if (!isOnline)
        {
            CancelInvoke("Next");
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.OfflineWelcome);
        }
        else
        {
             CancelInvoke("Next");
            GameController.RaceController.MasterRaceReset();
            GameController.RaceController.EnterHomePlanet(UIController.State.Home);
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What plain classes need from the engine: the app's pause and resume, coroutines, and work handed
/// back to the main thread from other threads. A hidden object that survives level loads runs it.
/// </summary>
public static class ApplicationFocusController
{
    public delegate void PauseEvent(bool isPaused);

    private static event PauseEvent s_pauseEvents;
    private static readonly List<Action> s_later = new List<Action>();
    private static FocusRunner s_runner;

    private class FocusRunner : MonoBehaviour
    {
        void OnApplicationPause(bool isPaused)
        {
            if (s_pauseEvents != null)
                s_pauseEvents(isPaused);
        }

        void Update()
        {
            Action[] due;
            lock (s_later)
            {
                due = s_later.ToArray();
                s_later.Clear();
            }
            foreach (Action a in due)
                a();
        }
    }

    /// <summary>
    /// Made on the main thread by the first registration or coroutine.
    /// </summary>
    private static FocusRunner Runner
    {
        get
        {
            if (s_runner == null)
            {
                GameObject go = new GameObject("(S)ApplicationFocusController");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_runner = go.AddComponent<FocusRunner>();
            }
            return s_runner;
        }
    }

    public static void RegisterPauseEvent(PauseEvent e)
    {
        s_pauseEvents += e;
        s_runner = Runner;
    }

    public static void UnRegisterPauseEvent(PauseEvent e)
    {
        s_pauseEvents -= e;
    }

    public static void BeginCoroutine(IEnumerator routine)
    {
        Runner.StartCoroutine(routine);
    }

    /// <summary>
    /// Runs the action on the main thread in a coming frame; any thread may call it.
    /// </summary>
    public static void ExecuteLater(Action a)
    {
        lock (s_later)
            s_later.Add(a);
    }
}

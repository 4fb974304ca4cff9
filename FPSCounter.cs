using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts frames per second over each second of real time, and runs the actions whose limit the
/// rate fell below; an action added with once runs one time only.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    private class LowLimitAction
    {
        public int Limit;
        public Action Action;
        public bool Once;
    }

    public float FPS;

    private readonly List<LowLimitAction> m_actions = new List<LowLimitAction>();
    private float m_elapsed;
    private int m_frames;

    public void AddLowLimitAction(int fpsLimit, Action action, bool once)
    {
        m_actions.Add(new LowLimitAction { Limit = fpsLimit, Action = action, Once = once });
    }

    void Update()
    {
        m_frames++;
        m_elapsed += Time.unscaledDeltaTime;
        if (m_elapsed < 1f)
            return;
        FPS = m_frames / m_elapsed;
        m_frames = 0;
        m_elapsed = 0f;
        foreach (LowLimitAction a in m_actions.ToArray())
        {
            if (FPS >= a.Limit)
                continue;
            if (a.Once)
                m_actions.Remove(a);
            a.Action();
        }
    }
}

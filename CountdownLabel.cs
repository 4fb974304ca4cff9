/*
 * Counts down whole seconds of real time, which Time.timeScale doesn't slow. It shows hours and
 * minutes, or only seconds under a minute. StartCount must be called first: it sets the count, the
 * time base and the label reference, and clears the text until the first second passes. When the
 * count drops below zero the callback runs once and the label stops changing.
 */
using System.Text;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class CountdownLabel : MonoBehaviour
{
    public delegate void CountdownCallback();

    private UILabel m_label;
    private CountdownCallback m_callback;

    private int m_countdown;
    private float m_prevTime;
    private int m_prevHours;
    private int m_prevMinutes;
    private int m_prevSeconds;

    public void StartCount(long startTime, long dueTime, CountdownCallback callback)
    {
        m_callback = callback;
        m_countdown = (int) (dueTime - startTime);
        m_prevTime = Time.realtimeSinceStartup;
        m_prevHours = 0;
        m_prevMinutes = 0;
        m_prevSeconds = 0;

        // Unity's own Start may not have run yet, so the label is fetched here; the null check
        // makes the later automatic call harmless.
        Start();    // Make sure this method is used immediately after Instantiate

        // Clear the label to prevent confused users
        m_label.text = string.Empty;
    }

    public void StartCount(long remainingTime, CountdownCallback callback)
    {
        m_callback = callback;
        m_countdown = (int) remainingTime;
        m_prevTime = Time.realtimeSinceStartup;
        m_prevHours = 0;
        m_prevMinutes = 0;
        m_prevSeconds = 0;

        Start();    // Make sure this method is used immediately after Instantiate

        // Clear the label to prevent confused users
        m_label.text = string.Empty;
    }

    private void Start()
    {
        if (m_label == null)
            m_label = GetComponent<UILabel>();
    }

    private void Update()
    {
        var nowTime = (int) (Time.realtimeSinceStartup - m_prevTime);
        // Only whole elapsed seconds are subtracted; the time base moves on only when UpdateLabel
        // runs.
        if (nowTime < 1) return;

        m_countdown -= nowTime;
        // Zero still counts as running, so the callback fires on the step that goes below zero.
        if (m_countdown < 0)
        {
            if (m_callback != null)
            {
                m_callback();
                m_callback = null;
            }
            return;
        }

        UpdateLabel();
    }

    private void UpdateLabel()
    {
        int hour, minute, second;
        BreakTime(m_countdown, out hour, out minute, out second);

        // With minutes shown, the text changes only when the hour or minute changes, e.g. 125 and
        // 124 seconds both read 2min.
        if (hour > 0 || minute > 0)
        {
            if (m_prevHours != hour || m_prevMinutes != minute)
                m_label.text = FormatCountdown(hour, minute, second);
        }
        else
        {
            if (second != m_prevSeconds)
                m_label.text = FormatCountdown(hour, minute, second);
        }

        m_prevHours = hour;
        m_prevMinutes = minute;
        m_prevSeconds = second;
        m_prevTime = Time.realtimeSinceStartup;
    }

    /*
     * [Private Method]
     * Helpers
     */

    private string FormatCountdown(int hours, int minutes, int seconds)
    {
        var sb = new StringBuilder(20);
        if (hours > 0 || minutes > 0)
        {
            sb.Append(hours > 0 ? "{2}h " : string.Empty);
            sb.Append("{1}min");
        }
        else
        {
            sb.Append("{0}s");
        }
        // Placeholders index the arguments: {0} seconds, {1} minutes, {2} hours; 3725 gives 1h
        // 2min, and 45 gives 45s.
        var countdown = string.Format(sb.ToString(), seconds, minutes, hours);
        return countdown;
    }

    private static void BreakTime(int timeValue, out int hours, out int minutes, out int seconds)
    {
        hours = timeValue / 3600;
        minutes = (timeValue / 60) % 60;
        seconds = timeValue % 60;
    }
}

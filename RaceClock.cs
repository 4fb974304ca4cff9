/*
 * Measures race time from Unity's fixed-step clock by banking elapsed spans into a running total.
 * Starting zeroes the total and records a start stamp. Pausing and stopping add the span since
 * that stamp only while running, and resuming takes a fresh stamp, so time spent paused is not
 * counted. CurrentTime adds the live span only in the Running state.
 */
using UnityEngine;

public class RaceClock
{
    enum ClockState { Stopped, Paused, Running };
	ClockState m_currentState;

    float m_latestStartTime;
    float m_totalTime;

    public RaceClock()
    {

    }

    public float CurrentTime
    {
        get 
        {
            if (m_currentState == ClockState.Stopped)
            {
                return m_totalTime;
            }
            else if (m_currentState == ClockState.Paused)
            {
                return m_totalTime;
            }

            // Example: a total of 10, a start stamp of 50 and a fixed time of 53.5 give 13.5.
            return m_totalTime + Time.fixedTime - m_latestStartTime;
        }
    }

	public void StartClock( float countDownStart = -1 ) {
        m_latestStartTime = Time.fixedTime;
        m_totalTime = 0;
		m_currentState = ClockState.Running;
	}

    /// <summary>
    /// Banks the elapsed time since the latest start, only while running, so a second pause adds
    /// nothing.
    /// </summary>
    public float PauseClock()
    {
        if (m_currentState == ClockState.Running)
            m_totalTime += Time.fixedTime - m_latestStartTime;
        m_currentState = ClockState.Paused;

        return m_totalTime;
    }

    public void ResetClock()
    {
        m_totalTime = 0;
        m_currentState = ClockState.Stopped;
    }

    public void ResumeClock()
    {
        m_latestStartTime = Time.fixedTime;
        m_currentState = ClockState.Running;
    }

    /// <summary>
    /// A call with no argument binds to the parameterless overload above, so this one runs only
    /// when a delta is passed. The int type means fractional offsets must go through Shift.
    /// </summary>
    public void ResumeClock(int delta = 0)
    {
        m_totalTime += delta;
        m_latestStartTime = Time.fixedTime;
        m_currentState = ClockState.Running;
    }

    /// <summary>
    /// A clock stopped while paused keeps the total banked at the pause.
    /// </summary>
    public float StopClock()
    {
        if (m_currentState == ClockState.Running)
            m_totalTime += Time.fixedTime - m_latestStartTime;
        m_currentState = ClockState.Stopped;

        return m_totalTime;
    }

    /// <summary>
    /// Adjusts the banked total in any state. While running, the shift shows in CurrentTime at
    /// once.
    /// </summary>
    public void Shift(float delta)
    {
        m_totalTime += delta;
    }
}

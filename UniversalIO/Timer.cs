/*
 * Wraps a framework timer and keeps the last due time and period, both in milliseconds. Every
 * change goes through ChangeTimer, which throws when the framework reports failure.
 */
using System;

namespace UniversalIO
{
	public delegate void TimerCallback (object state);

	public class Timer
	{
		private System.Threading.Timer m_timer;
		private int m_dueTime;
		private int m_period;

		public Timer (TimerCallback callback, object state, int dueTime, int period) {
			m_dueTime = dueTime;
			m_period = period;
			m_timer = new System.Threading.Timer (new System.Threading.TimerCallback (callback.Invoke), state, dueTime, period);
		}

		public bool Change (int dueTime, int period) {
			m_dueTime = dueTime;
			m_period = period;
			return ChangeTimer (m_dueTime, m_period);
		}

		public bool Change (TimeSpan dueTime, TimeSpan period) {
			// Fractions of a millisecond are truncated, so 1.9 ms becomes 1.
			m_dueTime = (int) dueTime.TotalMilliseconds;
			m_period = (int) period.TotalMilliseconds;
			return ChangeTimer (m_dueTime, m_period);
		}

		public void Start () {
			ChangeTimer (m_dueTime, m_period);
		}

		public void Stop () {
			// Passing -1 disables the timer without overwriting the saved values, so a later Start
			// restores the previous schedule.
			ChangeTimer (-1, -1);
		}

		private bool ChangeTimer (int dueTime, int period) {
			bool retVal = m_timer.Change (dueTime, period);

			if(retVal == false)
				throw new NotImplementedException ("Timer change did not work!");

			return retVal;
		}
	}
}

/*
 * Wraps a framework auto-reset event and passes its initial state, Set and timed WaitOne straight
 * through to it.
 */
namespace UniversalIO
{
	public class AutoResetEvent
	{
		private System.Threading.AutoResetEvent m_event;

		public AutoResetEvent (bool initialState) {
			m_event = new System.Threading.AutoResetEvent (initialState);
		}

		public bool Set () {
			return m_event.Set ();
		}
		
		public bool WaitOne (int milliseconds) {
			return m_event.WaitOne (milliseconds);
		}
	}
}

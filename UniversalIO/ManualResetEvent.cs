/*
 * Wraps a framework manual-reset event. Once Set, it stays signalled and releases every waiter
 * until Reset is called.
 */
namespace UniversalIO
{
	public class ManualResetEvent
	{
		private System.Threading.ManualResetEvent m_event;

		public ManualResetEvent (bool initialState) {
			m_event = new System.Threading.ManualResetEvent (initialState);
		}

		public bool Set () {
			return m_event.Set ();
		}

		/// <summary>
		/// Blocks with no timeout until the event is signalled.
		/// </summary>
		public bool WaitOne () {
			return m_event.WaitOne ();
		}

		public bool WaitOne (int milliseconds) {
			return m_event.WaitOne (milliseconds);
		}

		public bool Reset () {
			return m_event.Reset ();
		}
	}
}

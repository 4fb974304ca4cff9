/*
 * Wraps a framework thread around the local ThreadStart delegate. Nothing runs until Start is
 * called, and IsAlive reports whether the thread is still running.
 */
namespace UniversalIO
{
	public delegate void ThreadStart();

	public class Thread
	{
		private System.Threading.Thread m_thread;

		public Thread (ThreadStart start) {
			m_thread = new System.Threading.Thread (new System.Threading.ThreadStart (start.Invoke));
		}

		public bool IsAlive {
			get {
				return m_thread.IsAlive;
			}
		}

		public void Start () {
			m_thread.Start ();
		}
	}
}

/*
 * Exercises the UniversalIO wrappers, aliased as UIO, against the real file system, a loopback TCP
 * listener and a timer. Files are created, listed by pattern and deleted. A socket exchanges bytes
 * both ways with a plain System.Net peer and sees it shut down. A timer must tick, stay quiet once
 * stopped, and tick again once started.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;
using UIO = UniversalIO;

public class UniversalIOTests
{
	[Fact]
	public void FileWrittenIsReadListedAndDeleted ()
	{
		// A GUID-named directory keeps the listing below limited to the one file this test writes.
		string dir = Path.Combine (Path.GetTempPath (), "uio_" + System.Guid.NewGuid ().ToString ("N"));
		Directory.CreateDirectory (dir);
		string path = Path.Combine (dir, "Record_a.bytes");

		using (Stream s = UIO.File.Open (path, UIO.FileMode.Create))
			s.Write (new byte[] { 1, 2, 3 }, 0, 3);

		Assert.True (UIO.File.Exists (path));
		Assert.Equal (new byte[] { 1, 2, 3 }, UIO.File.ReadAllBytes (path));
		UIO.FileInfo[] found = new UIO.DirectoryInfo (dir).GetFiles ("*.bytes");
		Assert.Equal (new[] { "Record_a.bytes" }, found.Select (f => f.Name));
		Assert.Empty (new UIO.DirectoryInfo (dir).GetFiles ("*.txt"));

		UIO.File.Delete (path);
		Assert.False (UIO.File.Exists (path));
		// Once the file is deleted, opening it for Read throws FileNotFoundException instead of
		// creating it.
		Assert.Throws<FileNotFoundException> (() => UIO.File.Open (path, UIO.FileMode.Read));
		Directory.Delete (dir);
	}

	[Fact]
	public void SocketSendsReceivesAndSeesShutdown ()
	{
		// Port 0 lets the system pick a free port, which is then read back from the bound
		// endpoint.
		TcpListener listener = new TcpListener (IPAddress.Loopback, 0);
		listener.Start ();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;

		UIO.Socket client = new UIO.Socket (UIO.AddressFamily.InterNetwork, UIO.SocketType.Stream, UIO.ProtocolType.Tcp);
		client.Connect ("127.0.0.1", port);
		using (System.Net.Sockets.Socket peer = listener.AcceptSocket ()) {
			Assert.Equal (4, client.Send (new byte[] { 9, 8, 7, 6 }, 4, UIO.SocketFlags.None));
			byte[] got = new byte[4];
			int n = 0;
			// Receive may return fewer bytes than asked for, so the loop reads until all four have
			// arrived.
			while (n < 4)
				n += peer.Receive (got, n, 4 - n, System.Net.Sockets.SocketFlags.None);
			Assert.Equal (new byte[] { 9, 8, 7, 6 }, got);

			peer.Send (new byte[] { 5, 4 });
			byte[] back = new byte[2];
			int m = client.Receive (back, 2, UIO.SocketFlags.None);
			if (m < 2)
				m += client.Receive (new byte[1]);
			Assert.Equal (new byte[] { 5, 4 }, back);

			peer.Shutdown (System.Net.Sockets.SocketShutdown.Send);
			// After the peer shuts down its sending side, Receive returns 0, the usual
			// end-of-stream signal.
			Assert.Equal (0, client.Receive (new byte[8]));
		}
		client.Shutdown (UIO.SocketShutdown.Both);
		client.Close ();
		listener.Stop ();
	}

	[Fact]
	public void TimerFiresStopsAndResumesItsSchedule ()
	{
		System.Threading.SemaphoreSlim ticks = new System.Threading.SemaphoreSlim (0);
		// The callback releases the semaphore on each tick, so each successful Wait consumes one
		// tick.
		UIO.Timer timer = new UIO.Timer (state => ticks.Release (), null, 10, 20);
		Assert.True (ticks.Wait (2000));

		timer.Stop ();
		System.Threading.Thread.Sleep (50);
		// Ticks that landed before Stop took effect are drained here, so the 150 wait below sees
		// only ticks that come after it.
		while (ticks.Wait (0)) { }
		Assert.False (ticks.Wait (150));

		timer.Start ();
		Assert.True (ticks.Wait (2000));
		timer.Stop ();
	}
}

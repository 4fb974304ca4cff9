/*
 * Subclasses the framework socket so that callers work with local enums. Each local value is
 * mapped to the matching framework value, either in the constructor or on each call. Only IPv4,
 * stream, TCP and no-flag operations can be expressed, and each conversion helper returns that
 * same value for any other input. Connect, Send, Receive and Shutdown then call the base socket
 * directly.
 */
using System.Net.Sockets;

namespace UniversalIO
{
	public enum SocketType
	{
		Stream,
	}

	public enum AddressFamily
	{
		InterNetwork,
	}

	public enum ProtocolType
	{
		Tcp,
	}

	public enum SocketFlags
	{
		None,
	}

	public enum SocketShutdown
	{
		Both,
		Receive,
		Send,
	}

	public class Socket : System.Net.Sockets.Socket
	{
		/// <summary>
		/// The static converters run before the base constructor, so the framework socket is
		/// created as an IPv4 stream TCP socket from the start.
		/// </summary>
		public Socket (AddressFamily family, SocketType socketType, ProtocolType protoType) : base (Convert2RealFamily (family), Convert2RealSocketType (socketType), Convert2RealProtocolType (protoType))
		{}

		public void Connect (string hostName, int port) {
			base.Connect (hostName, port);
		}

		/// <summary>
		/// Sends size bytes from the start of data and returns the count that the base socket
		/// reports as sent.
		/// </summary>
		public int Send (byte[] data, int size, SocketFlags flags) {
			return base.Send (data, size, Convert2RealSocketFlags (flags));
		}

		/// <summary>
		/// Fills data from offset zero and returns the number of bytes read. On TCP, zero means the
		/// peer has closed its sending side.
		/// </summary>
		public int Receive (byte[] data, int size, SocketFlags flags) {
			return base.Receive (data, size, Convert2RealSocketFlags (flags));
		}

		public int Receive(byte[] data)
		{
			return base.Receive (data);
		}

		public void Shutdown (SocketShutdown how) {
			System.Net.Sockets.SocketShutdown realValue;

			switch (how) {
			case SocketShutdown.Both:
				realValue = System.Net.Sockets.SocketShutdown.Both;
				break;

			case SocketShutdown.Receive:
				realValue = System.Net.Sockets.SocketShutdown.Receive;
				break;

			case SocketShutdown.Send:
				realValue = System.Net.Sockets.SocketShutdown.Send;
				break;

			// A value outside the three named ones shuts down both directions.
			default:
				realValue = System.Net.Sockets.SocketShutdown.Both;
				break;
			}

			base.Shutdown (realValue);
		}

		private static System.Net.Sockets.AddressFamily Convert2RealFamily (AddressFamily family) {
			switch (family) {
			case UniversalIO.AddressFamily.InterNetwork:
				return System.Net.Sockets.AddressFamily.InterNetwork;
			}

			return System.Net.Sockets.AddressFamily.InterNetwork;
		}

		private static System.Net.Sockets.SocketType Convert2RealSocketType (SocketType type) {
			switch (type) {
			case UniversalIO.SocketType.Stream:
				return System.Net.Sockets.SocketType.Stream;
			}

			return System.Net.Sockets.SocketType.Stream;
		}

		private static System.Net.Sockets.ProtocolType Convert2RealProtocolType (ProtocolType type) {
			switch (type) {
			case UniversalIO.ProtocolType.Tcp:
				return System.Net.Sockets.ProtocolType.Tcp;
			}

			return System.Net.Sockets.ProtocolType.Tcp;
		}

		private static System.Net.Sockets.SocketFlags Convert2RealSocketFlags (SocketFlags flags) {
			switch (flags) {
			case SocketFlags.None:
				return System.Net.Sockets.SocketFlags.None;
			}

			return System.Net.Sockets.SocketFlags.None;
		}
	}
}

/*
 * Converts 32-bit integers between host and network (big-endian) byte order by delegating to the
 * framework.
 */
using System.Net;

namespace UniversalIO
{
	public static class IPAddress
	{
		public static int HostToNetworkOrder (int data) {
			return System.Net.IPAddress.HostToNetworkOrder (data);
		}

		public static int NetworkToHostOrder (int data) {
			return System.Net.IPAddress.NetworkToHostOrder (data);
		}
	}
}

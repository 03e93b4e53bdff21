// Stand-in for the maker's TkMessages library (not to be had): MAC, IPv4 and IPv6 addresses as
// message fields. Each is a value of its packed size (6, 4 and 16 bytes) that parses and prints
// its usual text form.
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace TkMessages
{
	public struct TkMacAddr
	{
		private byte b0, b1, b2, b3, b4, b5;

		/// <summary>Six hex bytes separated by ':' or '-'; anything else throws FormatException.</summary>
		public static TkMacAddr Parse(string text)
		{
			string[] parts = text.Split(':', '-');
			if (parts.Length != 6 || parts.Any(p => p.Length != 2))
				throw new FormatException("Not a MAC address: " + text);
			byte[] b = parts.Select(p => byte.Parse(p, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture)).ToArray();
			return new TkMacAddr { b0 = b[0], b1 = b[1], b2 = b[2], b3 = b[3], b4 = b[4], b5 = b[5] };
		}

		public override string ToString()
		{
			return string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", b0, b1, b2, b3, b4, b5);
		}
	}

	public struct TkIpV4Addr
	{
		private uint address;

		public static TkIpV4Addr Parse(string text)
		{
			return new TkIpV4Addr { address = BitConverter.ToUInt32(ParseIp(text, AddressFamily.InterNetwork), 0) };
		}

		public override string ToString()
		{
			return new IPAddress(BitConverter.GetBytes(address)).ToString();
		}

		internal static byte[] ParseIp(string text, AddressFamily family)
		{
			IPAddress ip;
			if (!IPAddress.TryParse(text, out ip) || ip.AddressFamily != family || (family == AddressFamily.InterNetwork && text.Count(c => c == '.') != 3))
				throw new FormatException("Not an address: " + text);
			return ip.GetAddressBytes();
		}
	}

	public struct TkIpV6Addr
	{
		private ulong high, low;

		public static TkIpV6Addr Parse(string text)
		{
			byte[] b = TkIpV4Addr.ParseIp(text, AddressFamily.InterNetworkV6);
			return new TkIpV6Addr { high = BitConverter.ToUInt64(b, 0), low = BitConverter.ToUInt64(b, 8) };
		}

		public override string ToString()
		{
			return new IPAddress(BitConverter.GetBytes(high).Concat(BitConverter.GetBytes(low)).ToArray()).ToString();
		}
	}
}

// Stand-in for the maker's Utilities library (not to be had): a one-line IPv4 address box whose
// Text and Value mirror each other. Text that is not an IPv4 address (IPv6, say) reads as 0.0.0.0.
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace Utilities
{
	public class CompactIpV4Control : TextBox
	{
		public IpAddress Value
		{
			get
			{
				IPAddress parsed;
				var result = new IpAddress();
				if (IPAddress.TryParse(Text, out parsed) && parsed.AddressFamily == AddressFamily.InterNetwork)
				{
					byte[] b = parsed.GetAddressBytes();
					result.Address = ((uint)b[0] << 24) | ((uint)b[1] << 16) | ((uint)b[2] << 8) | b[3];
				}
				return result;
			}
			set
			{
				Text = value.ToString();
			}
		}
	}
}

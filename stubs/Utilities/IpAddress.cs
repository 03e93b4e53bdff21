// Stand-in for the maker's Utilities library (not to be had): an IPv4 address held as a 32-bit
// number, most significant byte first (3232235876 is 192.168.1.100).
namespace Utilities
{
	public class IpAddress
	{
		public uint Address { get; set; }

		public override string ToString()
		{
			return string.Format("{0}.{1}.{2}.{3}", Address >> 24, (Address >> 16) & 0xFF, (Address >> 8) & 0xFF, Address & 0xFF);
		}
	}
}

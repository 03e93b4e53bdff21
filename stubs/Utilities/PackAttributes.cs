// Stand-in for the maker's Utilities library (not to be had): the bits that say in which
// directions and message kinds a message field is packed.
using System;

namespace Utilities
{
	[Flags]
	public enum PackAttributes
	{
		ID = 0x001,
		Downstream = 0x002,
		Upstream = 0x004,
		Internal = 0x008,
		PackRequest = 0x010,
		Request = 0x020,
		Response = 0x040,
		Results = 0x080,
		PackDownstream = 0x100,
		AllAutomatic = ID | Downstream | Upstream | Internal | PackRequest | Request | Response | Results | PackDownstream
	}
}

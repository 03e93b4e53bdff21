// Stand-in for the maker's OltMessages library (not to be had): the OLT's 16-bit return codes.
namespace OltMessages
{
	public enum ReturnCodes : ushort
	{
		Success = 0,
		Failure = 1,
		BadParameter = 2,
		NoResources = 3,
		Busy = 4
	}
}

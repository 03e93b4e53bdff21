// Stand-in for the maker's Utilities library (not to be had): the chip ids the rule code asks
// about. Its own small table: 0x3711 is the 3711; 0x3713 and 0x3715 are the 3713 family; 0x3714
// and 0x3716 the 3714 family; 0x0300 to 0x03FF the 300 range; 0x4004 and 0x0247 the products of
// those names.
namespace Utilities
{
	public enum ProductId
	{
		Range300,
		Product4004,
		Product247
	}

	public static class ProductIds
	{
		public static bool Is3711(ushort chipId)
		{
			return chipId == 0x3711;
		}

		public static bool Is3713Family(ushort chipId)
		{
			return chipId == 0x3713 || chipId == 0x3715;
		}

		public static bool Is3714Family(ushort chipId)
		{
			return chipId == 0x3714 || chipId == 0x3716;
		}

		public static bool Is(ushort chipId, ProductId product)
		{
			switch (product)
			{
				case ProductId.Range300:
					return chipId >= 0x0300 && chipId <= 0x03FF;
				case ProductId.Product4004:
					return chipId == 0x4004;
				case ProductId.Product247:
					return chipId == 0x0247;
				default:
					return false;
			}
		}
	}
}

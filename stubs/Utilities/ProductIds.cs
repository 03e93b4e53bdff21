// Stand-in for the maker's Utilities library (not to be had): the chip ids the rule code asks
// about. Its own small table: 0x3711 is the 3711; 0x3713 and 0x3715 are the 3713 family; 0x3714
// and 0x3716 the 3714 family; 0x0300 to 0x03FF the 300 range; 0x4004 and 0x0247 the products of
// those names; 0x3784, 0x3786 and 0x3788 the OE3784, OE3786 and OE3788. The 3713 and 3714 families
// make up the 3713-and-later chips.
namespace Utilities
{
	public enum ProductId
	{
		Range300,
		Product4004,
		Product247,
		OE3784,
		OE3786,
		OE3788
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

		public static bool Is3713Plus(ushort chipId)
		{
			return Is3713Family(chipId) || Is3714Family(chipId);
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
				case ProductId.OE3784:
					return chipId == 0x3784;
				case ProductId.OE3786:
					return chipId == 0x3786;
				case ProductId.OE3788:
					return chipId == 0x3788;
				default:
					return false;
			}
		}
	}
}

// Stand-in for the maker's Utilities library (not to be had): text helpers and a keyed table.
using System.Collections.Generic;
using System.Text;

namespace Utilities
{
	public static class util
	{
		/// <summary>
		/// Puts a space before each word that starts with a capital: "CorrelationTag" gives
		/// "Correlation Tag", and an acronym stays together, so "OltMACAddress" gives
		/// "Olt MAC Address".
		/// </summary>
		public static string SpaceOnCapsAndCapAcros(string text)
		{
			var result = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (i > 0 && char.IsUpper(c))
				{
					char prev = text[i - 1];
					bool endsAcronym = char.IsUpper(prev) && i + 1 < text.Length && char.IsLower(text[i + 1]);
					if (char.IsLower(prev) || char.IsDigit(prev) || endsAcronym)
						result.Append(' ');
				}
				result.Append(c);
			}
			return result.ToString();
		}
	}

	/// <summary>A table of values looked up by key.</summary>
	public class ListHashTable<K, V> : Dictionary<K, V>
	{
	}
}

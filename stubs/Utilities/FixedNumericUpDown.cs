// Stand-in for the maker's Utilities library (not to be had): FixedNumericUpDown, a NumericUpDown
// whose hexadecimal mode shows and accepts the whole unsigned 64-bit range.
using System;
using System.Globalization;
using System.Windows.Forms;

namespace Utilities
{
	public class FixedNumericUpDown : NumericUpDown
	{
		protected override void UpdateEditText()
		{
			if (!Hexadecimal)
			{
				base.UpdateEditText();
				return;
			}
			if (UserEdit)
			{
				ParseHexText();
			}
			Text = Value < 0 ? ((long)Value).ToString("X") : ((ulong)Value).ToString("X");
		}

		protected override void ValidateEditText()
		{
			if (!Hexadecimal)
			{
				base.ValidateEditText();
				return;
			}
			ParseHexText();
			UpdateEditText();
		}

		private void ParseHexText()
		{
			ulong parsed;
			if (ulong.TryParse(Text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out parsed))
			{
				Value = Math.Max(Minimum, Math.Min(Maximum, (decimal)parsed));
			}
			UserEdit = false;
		}
	}
}

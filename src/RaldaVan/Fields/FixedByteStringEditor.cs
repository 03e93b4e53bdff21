/*
 * Converts between a fixed-length byte list and a hex string. Parsing accepts an optional "0x"
 * prefix, rejects any non-hex character by returning null, and forces the text to exactly two
 * digits per list entry. Formatting writes each byte as two uppercase hex digits.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Utilities;
using TkMessages;
using System.Text;
using System.Globalization;

namespace SharedControls.RaldaVan.Fields
{
    public class FixedByteStringEditor : RaldaVanField
    {
        public FixedByteStringEditor(RaldaVanInfo info, FieldInfo field, int listIndex, bool? forceReadOnly)
            : base(info, field, listIndex, forceReadOnly)
        { }

        #region RaldaVanField
        #region Properties
        public override bool CanEditType { get { return (this.Type == typeof(TkFixedList<byte>)); } }
        #endregion
        #region Functions
        public override object ConvertFromString(string str)
        {
            // Remove '0x'
            if (str.ToLower().StartsWith("0x"))
                str = str.Substring(2);

            // Verify only hex was used
            foreach (char c in str)
            {
                // Any character outside the hex digits, including a space or a sign, makes the
                // whole conversion return null.
                if ("0123456789abcdefABCDEF".IndexOf(c) < 0)
                    return null;
            }

            // Grab our field size
            int fieldSize = RaldaVanMethods.GetListMaxEntries(this.Field) * 2;

            // Adjust as needed
            if (str.Length > fieldSize)
                str = str.Substring(0, fieldSize);
            else if (str.Length < fieldSize)
                str = str.PadRight(fieldSize, '0');

            // Construct our list
            TkFixedList<byte> newList = new TkFixedList<byte>(fieldSize / 2);
            // With three entries, "0xAB1" becomes "AB1", is padded to "AB1000", and yields 0xAB,
            // 0x10, 0x00. An empty string yields all zeros.
            for (int i = 0; i < newList.Count; i ++)
                newList[i] = byte.Parse(str.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);

            return newList;
        }

        public override string ConvertToString(object obj)
        {
            // Convert the bytes to a string
            StringBuilder builder = new StringBuilder();
            // Writes two uppercase digits per byte, so the output carries no "0x" prefix.
            foreach (byte b in (TkFixedList<byte>)obj)
                builder.Append(b.ToString("X2"));

            return builder.ToString();
        }
        #endregion
        #endregion
    }
}

/*
 * Edits a variable-length byte list as hex text. Text is parsed into a new instance of the field's
 * own Type, and values are written back as uppercase hex.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

using TkMessages;

namespace SharedControls.RaldaVan.Fields {
    /// <summary>
    /// Represents a text field for editing a variable array of bytes in hex format.
    /// </summary>
    public class VariableByteStringEditor : RaldaVanField {
        public VariableByteStringEditor(RaldaVanInfo info, FieldInfo field, int listIndex, bool? forceReadOnly) : base(info, field, listIndex, forceReadOnly) { }

        public override bool CanEditType => Type.IsSubclassOf(typeof(TkVariableList<byte>));

        /// <summary>
        /// Returns null when any character is not a hex digit. An optional "0x" or "0X" prefix is
        /// dropped, and an odd trailing digit is padded with 0. For example, "0x1A3" becomes
        /// "1A30", which gives bytes 0x1A and 0x30. An empty string gives an empty list.
        /// </summary>
        public override object ConvertFromString(string str) {
            if (str.ToLower().StartsWith("0x"))
                str = str.Substring(2);
            foreach (char c in str)
                if ("0123456789abcdefABCDEF".IndexOf(c) < 0)
                    return null;
            if (str.Length % 2 != 0)
                str += '0'; // Pad a single digit
            object result = Activator.CreateInstance(Type);
            RaldaVanMethods.ResizeList(result, str.Length / 2);
            for (int i = 0; i < str.Length / 2; ++i)
                RaldaVanMethods.SetListItem(result, i, byte.Parse(str.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber));
            return result;
        }

        /// <summary>
        /// Writes two uppercase digits per byte with no prefix, so bytes 0x1A and 0x30 give "1A30".
        /// ConvertFromString reads this text back.
        /// </summary>
        public override string ConvertToString(object obj) {
            var sb = new StringBuilder();
            foreach (byte b in (TkList<byte>)obj)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }
}

/*
 * A field editor for byte, ushort, uint, ulong and short fields. It reads decimal or 0x-prefixed
 * hex text, and writes hex when the field carries a DisplayInfo attribute whose Info is Hex.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace SharedControls.RaldaVan.Fields
{
    public class NumericEditor : RaldaVanField
    {
        public NumericEditor(RaldaVanInfo info, FieldInfo field, int listIndex, bool? forceReadOnly)
            : base(info, field, listIndex, forceReadOnly)
        {

        }

        public override bool CanEditType
        {
            get
            {
                return Type == typeof(byte)
                    || Type == typeof(ushort)
                    || Type == typeof(uint)
                    || Type == typeof(ulong)
                    || Type == typeof(short) //Note, it doesn't work with signed quantities.
                    ;
            }
        }

        /// <summary>
        /// Text is always parsed as a ulong first and then converted to the field type, so an
        /// out-of-range value throws and yields null; for example "0x1FF" for a byte is 511.
        /// </summary>
        public override object ConvertFromString(string str)
        {
            try
            {
                bool storehex = false;
                // The 0x prefix is matched case-insensitively and stripped before the hex parse.
                if (str.ToLower().StartsWith("0x"))
                {
                    storehex = true;
                    str = str.Substring(2);
                }

                ulong unsignedval;
                if (storehex)
                    unsignedval = ulong.Parse(str, System.Globalization.NumberStyles.HexNumber);
                else
                    unsignedval = ulong.Parse(str);

                return Convert.ChangeType(unsignedval, Type);
            }
            catch
            {
                return null;
            }
        }

        public override string ConvertToString(object obj)
        {
            // A negative short is shown in hex by its 16 bits, e.g. -1 gives "0xFFFF".
            ulong storeval = obj is short ? (ushort)(short)obj : Convert.ToUInt64(obj);
            // Decimal output uses the value's own ToString; hex output is uppercase with no
            // padding, so 255 gives "0xFF".
            if (!Hex)
                return obj.ToString();
            else
                return "0x" + storeval.ToString("X");
        }

        /// <summary>
        /// Checks each DisplayInfo attribute on the field and is true as soon as one of them asks
        /// for Hex.
        /// </summary>
        private bool Hex
        {
            get
            {
                foreach (TkMessages.DisplayInfoAttribute attr in Field.GetCustomAttributes(typeof(TkMessages.DisplayInfoAttribute), false))
                {
                    if (attr.Info == TkMessages.DisplayModeInfo.Hex)
                        return true;
                }
                return false;
            }
        }
    }
}

/*
 * A field editor for enum types marked [Flags]: text is parsed with Enum.Parse, and editing opens
 * a resizable drop-down that holds an EnumBitmapControl.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace SharedControls.RaldaVan.Fields
{
    public class FlagsEnumEditor : RaldaVanField
    {
        public FlagsEnumEditor(RaldaVanInfo info, FieldInfo field, int listIndex, bool? forceReadOnly)
            : base(info, field, listIndex, forceReadOnly)
        {
        }

        public override bool CanEditType
        {
            get
            {
                return Type.IsEnum && Type.GetCustomAttributes(typeof(FlagsAttribute), false).Length > 0;
            }
        }

        public override RaldaVanField.EditorControl EditorControlType
        {
            get
            {
                return RaldaVanField.EditorControl.ResizableDropDown;
            }
        }

        public override object ConvertFromString(string str)
        {
            try
            {
                // Enum.Parse accepts comma-separated names or a number; any parse failure yields
                // null.
                return Enum.Parse(Type, str);
            }
            catch { return null; }
        }

        /// <summary>
        /// Builds the control for the field's enum and loads originalValue into it. It then hands
        /// the control, padded, to showDropDown and returns whatever value the control holds once
        /// that call returns.
        /// </summary>
        public override object PerformEdit(object originalValue, Action<Control> showDropDown, MethodInvoker closeDropDown)
        {
            EnumBitmapControl ebc = new EnumBitmapControl() { EnumType = Type };
            ebc.Populate(true);
            ebc.Value = originalValue;
            showDropDown(RaldaVanMethods.GetPaddedControl(ebc));
            return ebc.Value;
        }
    }
}

/*
 * Edits fields of type TkMacAddr. Typed text goes through TkMacAddr.Parse, and an exception there
 * gives null. A resizable drop-down lists known addresses merged from the OLT, ONU and link MAC
 * getters on Info. Clicking an entry closes the drop-down and makes it the new value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TkMessages;
using System.Windows.Forms;

namespace SharedControls.RaldaVan.Fields
{
    public class MacAddressEditor : RaldaVanField
    {
        public MacAddressEditor(
            RaldaVanInfo info,
            System.Reflection.FieldInfo field,
            int listIndex,
            bool? forceReadOnly
        )
            : base(info, field, listIndex, forceReadOnly)
        { }

        public override bool CanEditType
        {
            get { return (Type == typeof(TkMacAddr)); }
        }

        public override EditorControl EditorControlType
        {
            get { return EditorControl.ResizableDropDown; }
        }

        public override object ConvertFromString(string str)
        {
            try
            {
                return TkMacAddr.Parse(str);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The original value is preselected when it is in the list. After showDropDown returns,
        /// the selected entry is returned, or the original value when nothing is selected.
        /// </summary>
        public override object PerformEdit(
            object originalValue,
            Action<Control> showDropDown,
            MethodInvoker closeDropDown
        )
        {
            ListBox ddBox = new ListBox()
            {
                BorderStyle = BorderStyle.None,
                IntegralHeight = false,
            };

            List<TkMacAddr> preDefinedMacs = GetPreDefinedMacs();

            foreach (TkMacAddr predef in preDefinedMacs)
            {
                ddBox.Items.Add(predef);
            }

            int origIndex = preDefinedMacs.IndexOf((TkMacAddr)originalValue);

            if (origIndex >= 0)
            {
                ddBox.SelectedIndex = origIndex;
            }

            ddBox.Click += delegate(object sender, EventArgs e)
            {
                closeDropDown();
            };

            showDropDown(ddBox);

            int newInd = ddBox.SelectedIndex;
            if (newInd >= 0)
            {
                return ddBox.Items[newInd];
            }

            return originalValue;
        }

        /// <summary>
        /// OLT addresses go in first as given; ONU and link addresses follow, each only if an equal
        /// one is not already present.
        /// </summary>
        private List<TkMacAddr> GetPreDefinedMacs()
        {
            List<TkMacAddr> result = new List<TkMacAddr>();

            result.AddRange(Info.OltMacGetter());

            foreach (TkMacAddr onuMac in Info.OnuMacGetter())
            {
                if (!result.Contains(onuMac))
                {
                    result.Add(onuMac);
                }
            }

            foreach (TkMacAddr lnkMac in Info.LinkMacGetter())
            {
                if (!result.Contains(lnkMac))
                {
                    result.Add(lnkMac);
                }
            }

            return result;
        }
    }
}

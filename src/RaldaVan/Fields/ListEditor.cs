/*
 * Lets a property grid show and edit fields derived from TkList. The list is summarised as its
 * type name and item count. It expands into one child property per item, plus read-only Count and
 * Delimiter entries when they apply. Lists that are not TkFixedList get a drop-down with a numeric
 * box, and the chosen size is applied to the list returned by CloneList. The two nested
 * descriptors only report values and throw on any attempt to set or reset them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using Utilities;
using TkMessages;

namespace SharedControls.RaldaVan.Fields
{
    public class ListEditor : RaldaVanField
    {
        public ListEditor(RaldaVanInfo info, FieldInfo field, int listIndex, bool? forceReadOnly)
            : base(info, field, listIndex, forceReadOnly)
        { }

        #region RaldaVanField
        #region Properties
        public override bool CanEditType { get { return RaldaVanMethods.IsGenericSubClass(this.Type, typeof(TkList<>)); } }
        public bool IsFixed { get { return RaldaVanMethods.IsGenericSubClass(this.Type, typeof(TkFixedList<>)); } }
        public override byte Priority { get { return 254; } }
        public override bool SupportsSubProperties { get { return true; } }
        /// <summary>
        /// Fixed lists get no editor control; every other list gets the drop-down used by
        /// PerformEdit.
        /// </summary>
        public override EditorControl EditorControlType { get { return (this.IsFixed) ? EditorControl.None : EditorControl.FixedDropDown; } }
        #endregion
        #region Functions
        public override string ConvertToString(object obj)
        {
            int count = RaldaVanMethods.GetListCount(obj);
            // For example, a list of five items shows as the pretty type name followed by " [5]".
            return string.Format("{0} [{1}]", RaldaVanMethods.GetPrettyTypeName(this.Type), count);
        }
        /// <summary>
        /// Descriptors are added in a set order: Count first (count lists only), then one
        /// descriptor per item by index, then Delimiter if the list type has one.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> GetSubProperties(object currentValue)
        {
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

            // Add in any "special" descriptors
            if (RaldaVanMethods.IsGenericSubClass(this.Type, typeof(TkCountList<>)))
                properties.Add(new ListCountPropertyDescriptor(this.Field));

            // Grab the array specified
            int count = RaldaVanMethods.GetListCount(currentValue);
            // A ForceReadOnly value wins outright. Without one, only a top-level field (ListIndex
            // below zero) that FieldShouldBeEditable rejects is made read-only. Otherwise null is
            // passed on to each item descriptor.
            bool? readOnly = this.ForceReadOnly;
            if (!readOnly.HasValue && this.ListIndex < 0 && !RaldaVanMethods.FieldShouldBeEditable(this.Info, this.Field))
                readOnly = true;

            // Add a property for each item
            for (int i = 0; i < count; i++)
                properties.Add(new TkMessagePropertyDescriptor(this.Info, this.Field, i, readOnly));

            // Add the 'key' property (if we have one)
            object key = this.GetDelimiterValue();
            // A null delimiter means the list type has none, so no Delimiter row is shown. This
            // also keeps DelimiterPropertyDescriptor.PropertyType from calling GetType on null.
            if (key != null)
                properties.Add(new DelimiterPropertyDescriptor(this.Field, key));

            return properties;
        }
        public override object PerformEdit(object originalValue, Action<Control> showDropDown, MethodInvoker closeDropDown)
        {
            // Get the current size
            int currentSize = RaldaVanMethods.GetListCount(originalValue);

            // Get the maximum size
            int maxSize = RaldaVanMethods.GetListMaxEntries(this.Field);

            // Create our control
            Panel container = new Panel() { Width = 100 };
            Label lblSize = new Label() { Text = "List Size [0-" + maxSize + "]:", AutoSize = true };
            FixedNumericUpDown sizeUpDown = new FixedNumericUpDown() { Maximum = maxSize, Value = currentSize };
            sizeUpDown.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            // The label is offset by half the height difference from the numeric box, which sits
            // at y = 4.
            lblSize.Location = new System.Drawing.Point(4, 4+(lblSize.Height-sizeUpDown.Height)/2);
            sizeUpDown.Location = new System.Drawing.Point(lblSize.Right + 4, 4);
            // The 12 pixels are the 4-pixel left margin, the 4-pixel gap after the label and a
            // 4-pixel right margin inside the 100-pixel panel.
            sizeUpDown.Width = container.Width - lblSize.Width - 12;
            container.Controls.Add(lblSize);
            container.Controls.Add(sizeUpDown);
            container.Height = sizeUpDown.Bottom + 4;

            // Show it
            showDropDown(container);

            // Clone the original list and resize it
            int value = (int)sizeUpDown.Value;
            // The size is read after showDropDown returns. The resize acts on the value from
            // CloneList rather than on originalValue, and that value is what the method returns.
            object newValue = RaldaVanMethods.CloneList(originalValue);
            RaldaVanMethods.ResizeList(newValue, value);
            return newValue;
        }
        #endregion
        #endregion

        #region Helper Functions
        private object GetDelimiterValue()
        {
            return RaldaVanMethods.GetListDelimiterValue(this.Field.FieldType);
        }
        #endregion

        #region PropertyDescriptors
        #region ListCountPropertyDescriptor
        /// <summary>
        /// Read-only "Count" row for count lists. Its reported type follows the width of the list's
        /// count.
        /// </summary>
        private class ListCountPropertyDescriptor : PropertyDescriptor
        {
            public FieldInfo Field { get; set; }
            public ListCountPropertyDescriptor(FieldInfo field)
                : base("Count", new Attribute[] { })
            {
                this.Field = field;
            }

            #region PropertyDescriptor
            public override bool CanResetValue(object component) { return false; }
            public override Type ComponentType { get { return this.Field.FieldType; } }
            /// <summary>
            /// Convert.ChangeType turns the int count into byte, ushort or uint. A count too large
            /// for the target, such as 300 for a byte, throws OverflowException.
            /// </summary>
            public override object GetValue(object component) { return Convert.ChangeType(RaldaVanMethods.GetListCount(component), this.PropertyType); }
            public override bool IsReadOnly { get { return true; } }
            public override Type PropertyType
            {
                get
                {
                    // Only the U8, U16 and U32 count lists are recognised. Any other type throws
                    // here, so GetValue and Description throw for it as well.
                    if (RaldaVanMethods.IsGenericSubClass(this.Field.FieldType, typeof(TkCountListU8<>)))
                        return typeof(byte);
                    else if (RaldaVanMethods.IsGenericSubClass(this.Field.FieldType, typeof(TkCountListU16<>)))
                        return typeof(ushort);
                    else if (RaldaVanMethods.IsGenericSubClass(this.Field.FieldType, typeof(TkCountListU32<>)))
                        return typeof(uint);
                    else
                        throw new InvalidOperationException();
                }
            }
            /// <summary>
            /// Resetting and setting both throw, matching IsReadOnly and CanResetValue.
            /// </summary>
            public override void ResetValue(object component) { throw new InvalidOperationException(); }
            public override void SetValue(object component, object value) { throw new InvalidOperationException(); }
            public override bool ShouldSerializeValue(object component) { return true; }
            #endregion

            #region MemberDescriptor
            public override string Description
            {
                get
                {
                    string type = RaldaVanMethods.GetPrettyTypeName(this.PropertyType);
                    string comments = string.Format("The number of items in the list");
                    return "Type: " + type + Environment.NewLine + comments;
                }
            }
            #endregion
        }
        #endregion
        #region ListDelimiterPropertyDescriptor
        /// <summary>
        /// Read-only "Delimiter" row that shows the list type's end-of-list value.
        /// </summary>
        private class DelimiterPropertyDescriptor : PropertyDescriptor
        {
            #region Properties
            public FieldInfo ParentField { get; set; }
            public object Value { get; set; }
            #endregion

            public DelimiterPropertyDescriptor(FieldInfo parentField, object delimiterValue)
                : base("Delimiter", new Attribute[] { })
            {
                this.ParentField = parentField;
                // The value is captured once at construction. GetValue returns it whatever
                // component is passed in.
                this.Value = delimiterValue;
            }

            #region PropertyDescriptor
            public override bool CanResetValue(object component) { return false; }
            public override Type ComponentType { get { return this.ParentField.FieldType; } }
            public override object GetValue(object component) { return this.Value; }
            public override bool IsReadOnly { get { return true; } }
            /// <summary>
            /// Relies on the caller never passing a null delimiter.
            /// </summary>
            public override Type PropertyType { get { return this.Value.GetType(); } }
            public override void ResetValue(object component) { throw new InvalidOperationException(); }
            public override void SetValue(object component, object value) { throw new InvalidOperationException(); }
            public override bool ShouldSerializeValue(object component) { return true; }
            #endregion

            #region MemberDescriptor
            public override string Description
            {
                get
                {
                    string type = RaldaVanMethods.GetPrettyTypeName(this.PropertyType);
                    string comments = string.Format("The sentinal value that signals the end of the list");
                    return "Type: " + type + Environment.NewLine + comments;
                }
            }
            #endregion
        }
        #endregion
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;

namespace SharedControls.RaldaVan
{
    public abstract partial class RaldaVanField
    {
        /// <summary>
        /// How an editor presents its UI. None means no drop-down or dialog is shown.
        /// </summary>
        public enum EditorControl
        {
            None,
            FixedDropDown,
            ResizableDropDown,
            ModalDialog,
        }

        public RaldaVanInfo Info { get; set; }
        public FieldInfo Field { get; set; }
        public int ListIndex { get; set; }
        public Type Type
        {
            get
            {
                // A ListIndex below zero means the field itself is edited. Otherwise the element
                // type is the first generic argument, e.g. a List<TkMacAddr> field gives
                // TkMacAddr.
                return (ListIndex < 0) ?
                            Field.FieldType
                          : Field.FieldType.GetGenericArguments()[0];
            }
        }
        public bool? ForceReadOnly { get; set; }

        public virtual byte Priority
        {
            get { return 0; }
        }

        public abstract bool CanEditType
        {
            get;
        }

        public virtual EditorControl EditorControlType
        {
            get { return EditorControl.None; }
        }

        public virtual bool HasInvalidState
        {
            get { return false; }
        }

        public virtual bool SupportsSubProperties
        {
            get { return false; }
        }

        public RaldaVanField(
            RaldaVanInfo info,
            FieldInfo field,
            int listIndex,
            bool? forceReadOnly
        )
        {
            Info = info;
            Field = field;
            ListIndex = listIndex;
            ForceReadOnly = forceReadOnly;
        }

        public virtual string ConvertToString(object obj)
        {
            return obj.ToString();
        }

        /// <summary>
        /// The base class converts nothing. Null is the "not convertible" result, which the derived
        /// editors also return on a failed parse.
        /// </summary>
        public virtual object ConvertFromString(string str)
        {
            return null;
        }

        public virtual IEnumerable<PropertyDescriptor> GetSubProperties(object currentValue)
        {
            return null;
        }

        /// <summary>
        /// Read for the value swatch when HasInvalidState; a value is valid unless an editor says
        /// otherwise.
        /// </summary>
        public virtual bool IsInvalid(object currentValue)
        {
            return false;
        }

        /// <summary>
        /// Edits through a drop-down: showDropDown blocks until the drop-down closes, and
        /// closeDropDown closes it from inside. The result replaces the value; by default the
        /// original value is kept.
        /// </summary>
        public virtual object PerformEdit(object originalValue, Action<Control> showDropDown, MethodInvoker closeDropDown)
        {
            return originalValue;
        }

        /// <summary>
        /// Edits through a modal dialog that showDialog shows; by default the original value is
        /// kept.
        /// </summary>
        public virtual object PerformEdit(object originalValue, Func<Form, DialogResult> showDialog)
        {
            return originalValue;
        }
    }
}

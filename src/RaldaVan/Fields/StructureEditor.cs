/*
 * Edits a class-typed message field by letting the user pick among the concrete subtypes that
 * RaldaVanMethods.GetClassifiedTypes reports for the field's type. It also exposes the chosen
 * instance's shown fields as child property rows. The subtype list is computed once in the
 * constructor and drives the drop-down, the string conversion and EditorControlType.
 * GetSubProperties builds a narrowed RaldaVanInfo for each child, so visibility and editability
 * rules carry down from the parent field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

using Utilities;

namespace SharedControls.RaldaVan.Fields
{
    public class StructureEditor : RaldaVanField
    {
        /// <summary>
        /// Non-default classified subtypes of this.Type, in GetClassifiedTypes order; their
        /// positions double as drop-down indices in PerformEdit.
        /// </summary>
        Type []classifiedTypes;

    	public StructureEditor (RaldaVanInfo info, System.Reflection.FieldInfo field, int listIndex, bool? forceReadOnly)
            : base(info, field, listIndex, forceReadOnly)
        {
            classifiedTypes = RaldaVanMethods.GetClassifiedTypes (this.Type).ToArray ();
        }

        #region Public Properties

        public override bool CanEditType
        {
            get { return this.Type.IsClass; }
        }

        public override byte Priority
        {
            // 255 is the largest byte, and FindEditor keeps the lowest Priority, so any other
            // editor that can edit the same type with a lower value is chosen instead.
            get { return 255; }
        }

        public override bool HasInvalidState
        {
            get { return (classifiedTypes.Length > 0); }
        }

        public override bool SupportsSubProperties
        {
            get { return true; }
        }

        public override EditorControl EditorControlType
        {
            get
            {
                // With no subtypes to pick from, no drop-down is offered.
                if (classifiedTypes.Length == 0) return EditorControl.None;
                return EditorControl.ResizableDropDown;
            }
        }

        #endregion

        #region Public Methods

        public override object ConvertFromString(string str)
        {
            // Matches on the simple type name, the same form ConvertToString emits, and builds the
            // match with its parameterless constructor; an unknown name returns null.
            foreach (Type type in classifiedTypes)
            {
                if (type.Name == str)
                    return Activator.CreateInstance (type);
            }
            return null;
        }
        
        public override string ConvertToString(object obj)
        {
            return obj.GetType ().Name;
        }

        public override bool IsInvalid(object currentValue)
        {
            // True while the value's runtime type itself still has classified subtypes, i.e. a
            // type with choices was stored rather than one of those choices.
            return (RaldaVanMethods.GetClassifiedTypes (currentValue.GetType ()).Count > 0);
        }

        public override IEnumerable<PropertyDescriptor> GetSubProperties(object currentValue)
        {
            // Such a value gets no sub-rows; null is returned rather than an empty list.
            if (RaldaVanMethods.GetClassifiedTypes (currentValue.GetType ()).Count > 0) return null;

            List<PropertyDescriptor> props = new List<PropertyDescriptor>();
            bool? forceReadOnlyInner = ForceReadOnly;
            // A whole, non-editable field makes every child read-only unless the caller already
            // forced a value either way; list items pass their setting through unchanged.
            if (!forceReadOnlyInner.HasValue && ListIndex < 0 && !RaldaVanMethods.FieldShouldBeEditable (Info, Field)) {
            	forceReadOnlyInner = true;
            }
        	
            foreach (FieldInfo child in RaldaVanMethods.GetAllShownFields (Info, currentValue.GetType()))
            {
                // Child masks are the parent's masks ANDed with this field's pack attributes, so a
                // child row is shown or editable only under flags its parent field also carries.
                PackAttributes pa = RaldaVanMethods.GetPackAttributes (Field);
                RaldaVanInfo innerInfo = new RaldaVanInfo () {
                		MessageType = Info.MessageType,
						MessageInstance = Info.MessageInstance,
						MessageHeader = Info.MessageHeader,
						OltMacGetter = Info.OltMacGetter,
						OnuMacGetter = Info.OnuMacGetter,
						LinkMacGetter = Info.LinkMacGetter,
						ShownFieldsMask = Info.ShownFieldsMask & pa,
						EditableFieldsMask = Info.EditableFieldsMask & pa,
				};
				
                // Children are always whole fields (list index -1) of the current value's runtime
                // type.
                TkMessagePropertyDescriptor prop = new TkMessagePropertyDescriptor(innerInfo, child, -1, forceReadOnlyInner);
                props.Add(prop);
            }
            return props;
        }
        
        public override object PerformEdit(object originalValue, Action<Control> showDropDown, MethodInvoker closeDropDown)
        {
            ListBox ddl = new ListBox () { BorderStyle = BorderStyle.None, IntegralHeight = false };
            foreach (Type type in this.classifiedTypes) ddl.Items.Add (type.Name);
            // idx is -1 when the current value's type is not in the list, which leaves nothing
            // selected.
            int idx = Array.IndexOf (this.classifiedTypes, originalValue.GetType ());
            if (idx >= 0) ddl.SelectedIndex = idx;
            ddl.Click += delegate { closeDropDown (); };
            showDropDown (ddl);
            // The selection is read right after showDropDown returns, so this relies on that call
            // not returning until the drop-down closes; clicking an item closes it.
            int selection = ddl.SelectedIndex;
            // Keeping the same subtype returns the existing instance with its field values;
            // picking a different one yields a fresh default instance.
            if (selection == idx) return originalValue;

            Type newType = this.classifiedTypes [selection];
            return Activator.CreateInstance (newType);
        }

        #endregion
    }
}

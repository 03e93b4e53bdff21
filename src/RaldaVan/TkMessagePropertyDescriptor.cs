/*
 * Adapts message fields and list elements to the PropertyDescriptor model of the WinForms property
 * grid. Each descriptor holds the shared RaldaVanInfo, the reflected field and a list index (-1
 * for a whole field). It forwards reads and writes through reflection to the message, unwrapping a
 * TkMessageTypeDescriptor first. The grid's converter and drop-down editor come from a
 * RaldaVanField subclass that FindEditor picks once per value type, wrapped in
 * TkMessageTypeConverter and TkMessageUITypeEditor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Drawing.Design;

using TkMessages;
using AutoPacker;
using Utilities;

namespace SharedControls.RaldaVan
{
	/// <summary>
	/// Shows one message field, or one list element when ListIndex is 0 or more, as a property-grid
	/// row with a type converter and a drop-down editor picked from the RaldaVanField
	/// subclasses.
	/// </summary>
	public class TkMessagePropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// Null when no RaldaVanField subclass claims the type; Converter and GetEditor then fall
		/// back to the base defaults.
		/// </summary>
		private RaldaVanField editor;

		public RaldaVanInfo Info { get; set; }
		public FieldInfo Field { get; set; }
		public int ListIndex { get; set; }
		public bool? ForceReadOnly { get; set; }

		public TkMessagePropertyDescriptor (RaldaVanInfo info, FieldInfo field, int listIndex, bool? forceReadOnly)
			: base(field.Name, (Attribute[])field.GetCustomAttributes(typeof(Attribute), true))
		{
			Info = info;
			Field = field;
			ListIndex = listIndex;
			editor = FindEditor (info, field, listIndex, forceReadOnly);
			ForceReadOnly = forceReadOnly;
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		/// <summary>
		/// A grid that looks descriptors up by name (Mono's does) needs each list item's name to
		/// be its own.
		/// </summary>
		public override string Name
		{
			get { return ListIndex >= 0 ? base.Name + "[" + ListIndex + "]" : base.Name; }
		}

		public override Type ComponentType
		{
			get { return this.Field.DeclaringType; }
		}

		public override bool IsReadOnly
		{
			get
			{
				// An explicit forced value always wins. Otherwise list items are editable, and
				// whole fields follow the editable mask.
				if (ForceReadOnly != null) return ForceReadOnly.Value;
				return ListIndex < 0 && !RaldaVanMethods.FieldShouldBeEditable (Info, Field);
			}
		}

		public override Type PropertyType
		{
			get
			{
				Type fieldType = Field.FieldType;
				// For list items the row's type is the list's first generic argument, so a row for
				// an element of TkList<Foo> reports Foo.
				if (ListIndex >= 0) return fieldType.GetGenericArguments () [0];
				return fieldType;
			}
		}

		public override void ResetValue(object component)
		{
		}

		public override object GetValue(object component)
		{
			// The grid can pass the descriptor wrapper, so reads come from the wrapped message.
			object inner = (component is TkMessageTypeDescriptor) ? ((TkMessageTypeDescriptor)component).Message : component;
			if (ListIndex >= 0) return RaldaVanMethods.GetListItem (inner, ListIndex);
			return Field.GetValue (inner);
		}

		public override void SetValue(object component, object value)
		{
			object inner = (component is TkMessageTypeDescriptor) ? ((TkMessageTypeDescriptor)component).Message : component;
			if (ListIndex >= 0) { // list item
				RaldaVanMethods.SetListItem (inner, ListIndex, value);
			} else if (RaldaVanMethods.IsGenericSubClass (this.PropertyType, typeof (TkList<>))) {
				// Direct sublist editing - changing the length of the list
				object curField = Field.GetValue (inner);
				// Whole-list replacement copies into the field's existing list object, resized to
				// the new count, rather than storing the new list. The field therefore keeps its
				// own instance and list type.
				int newCount = RaldaVanMethods.GetListCount (value);
				RaldaVanMethods.ResizeList (curField, newCount);
				for (int i = 0; i < newCount; i++) {
					RaldaVanMethods.SetListItem (curField, i, RaldaVanMethods.GetListItem (value, i));
				}
			} else { // field
				Field.SetValue (inner, value);
			}
			// Raised with the component as passed, wrapper included.
			OnValueChanged(component, EventArgs.Empty);
		}

		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}
		
		public override TypeConverter Converter
		{
			get { return editor == null ? base.Converter : new TkMessageTypeConverter (editor); }
		}
		
		public override object GetEditor(Type editorBaseType)
		{
			if (editorBaseType == typeof (UITypeEditor) && editor != null)
				return new TkMessageUITypeEditor (editor);
			return base.GetEditor (editorBaseType);
		}

		public override string Description
		{
			get
			{
				PackAttributes att = RaldaVanMethods.GetPackAttributes (Field);
				// Internal counts as both directions, and ID outranks any direction. Example: a
				// byte field flagged Downstream only gives "Type: U8 <Pack Only>", a newline and
				// its comment, or nothing after the newline when it has no comment.
				bool isID = ((att & PackAttributes.ID) != 0);
				bool isDownstream = ((att & PackAttributes.Downstream) != 0) || ((att & PackAttributes.Internal) != 0);
				bool isUpstream = ((att & PackAttributes.Upstream) != 0) || ((att & PackAttributes.Internal) != 0);
				string type = RaldaVanMethods.GetPrettyTypeName (PropertyType);
				string comment = RaldaVanMethods.GetFieldComment (Field);
				
				return "Type: " + type + " <" +
					(isID ? "ID Field" :
					 (isDownstream && isUpstream ? "Pack/Unpack" :
					  (isDownstream ? "Pack Only" :
					   (isUpstream ? "Unpack Only" :
					    "No Pack or Unpack")))) + ">" + Environment.NewLine +
					(comment ?? "");
			}
		}

		public override string DisplayName
		{
			get
			{
				string name = util.SpaceOnCapsAndCapAcros (Field.Name);
				if (ListIndex >= 0) name += " [" + ListIndex + "]";
				return name;
			}
		}

		/// <summary>
		/// Maps a value type to the chosen editor class, null included. It is static and keyed only
		/// by type, so the first field seen for a type decides the editor class for all later
		/// fields of that type.
		/// </summary>
		private static Dictionary<Type, Type> valTypeToEditor = new Dictionary<Type, Type> ();

		private static RaldaVanField FindEditor (RaldaVanInfo info, FieldInfo field, int listIndex, bool? forceReadOnly)
		{
			Type type = field.FieldType;
			// Rows for list items look up the element type; a whole list field looks up the list
			// type itself.
			if (listIndex >= 0 && RaldaVanMethods.IsGenericSubClass (type, typeof (TkList<>))) {
				type = type.GetGenericArguments () [0];
			}

			Type found = null;
			if (valTypeToEditor.ContainsKey (type)) {
				found = valTypeToEditor [type];
			} else {
				byte priority = 255;
				foreach (Type candEdit in Assembly.GetAssembly (typeof (RaldaVanField)).GetTypes()) {
					// have to split out because Activator.CreateInstance can't handle abstract classes/interfaces
					if (candEdit.IsSubclassOf (typeof (RaldaVanField))) {
						// Each RaldaVanField subclass in the assembly is instantiated with the
						// same four arguments just to ask CanEditType and Priority, so each needs
						// a public constructor of that shape.
						RaldaVanField testEdit = (RaldaVanField)Activator.CreateInstance (candEdit, new object[] { info, field, listIndex, forceReadOnly });
						if (testEdit.CanEditType) {
							// The lowest Priority wins; on a tie the first candidate found is
							// kept.
							if (found == null || testEdit.Priority < priority) {
								found = candEdit;
								priority = testEdit.Priority;
							}
						}
					}
				}
				valTypeToEditor [type] = found;
			}

			if (found == null)
				return null;
			
			// A fresh editor is built for this field even on a cache hit, so it receives this
			// row's own info, index and read-only setting.
			return (RaldaVanField)Activator.CreateInstance (found, new object[] { info, field, listIndex, forceReadOnly });
		}
	}
}

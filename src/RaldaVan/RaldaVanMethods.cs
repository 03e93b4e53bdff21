/*
 * Reflection helpers shared by the property descriptor and the field editors. They read pack
 * attributes and combine them with a RaldaVanInfo's masks and message type to decide which fields
 * are shown or editable. List types are reached only through their Count, Item, MaxLength and
 * Resize members, so lists of any element type are handled. GetByteSize walks a value recursively
 * with the same mask test to total its packed size, adding count prefixes and list delimiters
 * through GetExtraFieldsByteSize.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;

using TkMessages;
using AutoPacker;
using Utilities;

namespace SharedControls.RaldaVan
{
	public static class RaldaVanMethods
	{
		public static PackAttributes GetPackAttributes (System.Reflection.FieldInfo field)
		{
			object[] atts = field.GetCustomAttributes (typeof (MessageFieldAttribute), false);
			if (atts.Length > 0) {
				return ((MessageFieldAttribute)atts[0]).PackAttribute;
			}
			// A field without MessageFieldAttribute gets no flags, so every mask test against it
			// yields zero and the field is neither shown, editable nor sized.
			return (PackAttributes)0;
		}

		/// <summary>
		/// ancestor must be an open generic definition such as typeof(TkList&lt;&gt;). The walk
		/// follows BaseType only while each type is generic, and returns false at the first
		/// non-generic type.
		/// </summary>
		public static bool IsGenericSubClass (Type decendant, Type ancestor)
		{
			if (decendant.IsGenericType) {
				if (decendant.GetGenericTypeDefinition () == ancestor) return true;
				return IsGenericSubClass (decendant.BaseType, ancestor);
			}
			return false;
		}

		public static int GetListCount (object genericList)
		{
			System.Reflection.PropertyInfo count = genericList.GetType ().GetProperty ("Count", typeof(int), new Type[0]);
			// Objects without an int Count property count as empty rather than throwing.
			if (count == null) return 0;
			return (int)count.GetValue (genericList, new object[0]);
		}

		public static object GetListItem (object genericList, int idx)
		{
			// Looks up the int indexer by its reflected name, Item; a missing indexer reads as
			// null.
			System.Reflection.PropertyInfo item = genericList.GetType ().GetProperty ("Item", new Type[] { typeof(int) });
			if (item == null) return null;
			return item.GetValue (genericList, new object[] { idx });
		}

		public static void SetListItem (object genericList, int idx, object val)
		{
			System.Reflection.PropertyInfo item = genericList.GetType ().GetProperty ("Item", new Type[] { typeof(int) });
			if (item != null)
				item.SetValue (genericList, val, new object[] { idx });
		}

		public static int GetListMaxEntries (System.Reflection.FieldInfo fieldInfo)
		{
			object[] atts;
			// Precedence: a max-length attribute, then a fixed-length attribute, then a default by
			// list kind. 0xff matches the one-byte count that GetExtraFieldsByteSize adds for
			// TkCountListU8. Any other field type gives 0.
			atts = fieldInfo.GetCustomAttributes (typeof(TkMaxLengthAttribute), false);
			foreach (TkMaxLengthAttribute mlAtt in atts)
				return mlAtt.Max;
			
			atts = fieldInfo.GetCustomAttributes (typeof(TkFixedLengthAttribute), false);
			foreach (TkFixedLengthAttribute flAtt in atts)
				return flAtt.Length;
			
			if (IsGenericSubClass (fieldInfo.FieldType, typeof(TkCountListU8<>))) {
				return 0xff;
			} else if (IsGenericSubClass (fieldInfo.FieldType, typeof(TkCountList<>))) {
				return 1000;
			} else if (IsGenericSubClass (fieldInfo.FieldType, typeof(TkContinuousList<>))) {
				return 1000;
			}
			return 0;
		}

		public static int GetListMaxEntries (object genericList)
		{
			// A fixed list's capacity is its current length; other lists report a public int
			// MaxLength, and lists without one give 0.
			if (IsGenericSubClass (genericList.GetType (), typeof(TkFixedList<>)))
				return GetListCount (genericList);

			System.Reflection.PropertyInfo maxLen = genericList.GetType ().GetProperty ("MaxLength",
							(System.Reflection.BindingFlags.Instance
			                 |  System.Reflection.BindingFlags.Public), null, typeof (int), new Type[] { }, null);
			
			if (maxLen != null) {
				return (int)maxLen.GetValue (genericList, new object[0]);
			}

			return 0;
		}

		public static void ResizeList (object genericList, int newLength)
		{
			System.Reflection.MethodInfo resize = genericList.GetType ().GetMethod ("Resize", new Type[] { typeof(int) });
			if (resize != null)
				resize.Invoke (genericList, new object [] { newLength });
		}
		
		public static object CloneList (object origList)
		{
			int count = GetListCount (origList);
			int maxEntries = GetListMaxEntries (origList);

			object genericList;
			// Fixed lists are built at their final length. Other lists are built with their
			// capacity and then resized to the source count, so both kinds need a constructor
			// taking a single int.
			if (IsGenericSubClass (origList.GetType(), typeof (TkFixedList<>))) {
				genericList = Activator.CreateInstance (origList.GetType (), new object [] { count });
			} else {
				genericList = Activator.CreateInstance (origList.GetType (), new object [] { maxEntries });
				ResizeList (genericList, count);
			}

			// Items are copied by index through the indexer, which is why the target is sized
			// before the loop.
			for (int i = 0; i < count; i++)
				SetListItem (genericList, i, GetListItem (origList, i));

			return genericList;
		}
		
		public static string GetFieldComment (System.Reflection.FieldInfo fi)
		{
			object[] atts = fi.GetCustomAttributes (typeof (CommentAttribute), false);
			if (atts.Length > 0) {
				return ((CommentAttribute)atts[0]).Comment;
			}
			return null;
		}

		public static List<Type> GetClassifiedTypes (Type type)
		{
			List<Type> list = new List<Type> ();
			
			// A classified type is kept unless one of its own ObjectClassifierAttributes has
			// IsDefault set; types without such an attribute are kept as well.
			foreach (TypeAndClassifier tac in ObjectClassifierAttribute.GetClassifiedTypesFor (type)) {
				bool isNotDefault = true;
				foreach (ObjectClassifierAttribute attr in tac.toType.GetCustomAttributes (typeof (ObjectClassifierAttribute), false)) {
					if (attr.IsDefault) {
						isNotDefault = false;
						break;
					}
				}
				
				if (isNotDefault)
					list.Add (tac.toType);
			}

			return list;
		}
		
		public static bool FieldShouldBeShown (RaldaVanInfo info, System.Reflection.FieldInfo fi)
		{
			PackAttributes att = GetPackAttributes (fi);
			// All three values must share a bit. Example: mask 0b011, message type 0b001 and field
			// 0b010 AND to 0, so the field is hidden even though the mask allows its flag.
			return ((int)info.ShownFieldsMask & (int)info.MessageType & (int)att) != 0;
		}

		public static bool FieldShouldBeEditable (RaldaVanInfo info, System.Reflection.FieldInfo fi)
		{
			PackAttributes att = GetPackAttributes (fi);
			return ((int)info.EditableFieldsMask & (int)info.MessageType & (int)att) != 0;
		}

		public static List<System.Reflection.FieldInfo> GetAllShownFields (RaldaVanInfo info, Type t)
		{
			List<System.Reflection.FieldInfo> list = new List<System.Reflection.FieldInfo> ();
			// Rows keep the order in which FieldGetter.GetFieldsInDeclareOrder returns the fields.
			foreach (System.Reflection.FieldInfo fi in FieldGetter.GetFieldsInDeclareOrder (t))
				if (FieldShouldBeShown (info, fi))
					list.Add (fi);
			return list;
		}

		public static string GetPrettyTypeName (Type t)
		{
			if (t == typeof (byte)) return "U8";
			if (t == typeof (ushort)) return "U16";
			if (t == typeof (uint)) return "U32";
			if (t == typeof (ulong)) return "U64";
			if (t == typeof (short)) return "S16";
			if (IsGenericSubClass (t, typeof (TkList<>))) {
				Type subType = t.GetGenericArguments ()[0];
				// Byte lists show as one Byte String. Other lists use the generic type's name
				// minus the Tk prefix and arity suffix, spaced, plus the element name; e.g.
				// TkCountList`1 of Foo becomes CountList before spacing, then gets " <Foo>".
				if (subType == typeof (byte)) return "Byte String";
				
				string name = t.Name;
				// Every list type is named Tk..., and the "Tk" prefix is dropped.
				if (name.StartsWith ("Tk")) name = name.Substring (2);
				int backtickIdx = name.IndexOf ('`');
				if (backtickIdx >= 0) name = name.Substring (0, backtickIdx);
				name = util.SpaceOnCapsAndCapAcros (name);
				string subName = subType.Name;
				return name + " <" + subName + ">";
			}
			return t.Name;
		}

		public static Control GetPaddedControl (Control ctrl)
		{
			Panel pnl = new Panel ();
			// Adds a 4-pixel margin on every side; the four-side anchor makes the control grow and
			// shrink with the panel while keeping that margin.
			pnl.Size = new Size (ctrl.Width + 8, ctrl.Height + 8);
			pnl.Controls.Add (ctrl);
			ctrl.Location = new Point (4, 4);
			ctrl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			return pnl;
		}

		public static int GetByteSize (MessageTypes messageType, PackAttributes mask, object value)
		{
			// Null counts as 0, so absent optional values and list items add nothing.
			if (value == null) return 0;
			
			Type type = value.GetType ();
			
			// Count prefixes and list delimiters are added first, on top of the value's own size
			// below.
			int size = GetExtraFieldsByteSize (value);
			
			// bool counts as one byte because Marshal.SizeOf reports its 4-byte unmanaged size.
			if (type.IsEnum)
				size += System.Runtime.InteropServices.Marshal.SizeOf (Enum.GetUnderlyingType (type));
			else if (type == typeof (bool))
				size += 1;
			else if (type.IsValueType)
				size += System.Runtime.InteropServices.Marshal.SizeOf (type);
			else if (IsGenericSubClass (type, typeof (TkList<>))) {
				// A list's own size is the sum of its elements' sizes, each sized recursively with
				// the same message type and mask.
				int count = RaldaVanMethods.GetListCount (value);
				for (int i = 0; i < count; i++)
					size += GetByteSize (messageType, mask, RaldaVanMethods.GetListItem (value, i));
			} else if (type.IsClass) {
				foreach (System.Reflection.FieldInfo fi in FieldGetter.GetFieldsInDeclareOrder (type)) {
					PackAttributes att = GetPackAttributes (fi);
					// Nested fields are sized only when the message type, the current mask and the
					// field's flags overlap. The recursion narrows the mask to mask & att, so a
					// child counts only under flags its parent also carries.
					if (((int)messageType & (int)mask & (int)att) != 0)
						size += GetByteSize (messageType, mask & att, fi.GetValue (value));
				}
			} else {
				// Values that are neither value types, lists nor classes cannot be sized.
				throw new ApplicationException ("Cannot calculate size for type: " + type.Name);
			}

			return size;
		}

		private static int GetExtraFieldsByteSize (object value)
		{
			if (value == null) return 0;
			
			int size = 0;
			Type type = value.GetType ();
			// Count prefixes add 1, 2 or 4 bytes; the checks are independent, so a type matching
			// more than one adds each.
			if (IsGenericSubClass (type, typeof (TkCountListU8<>)))
				size += 1;
			if (IsGenericSubClass (type, typeof (TkCountListU16<>)))
				size += 2;
			if (IsGenericSubClass (type, typeof (TkCountListU32<>)))
				size += 4;
			
			// The delimiter is sized with both message directions and every listed pack flag, so
			// all of its fields count regardless of the caller's mask.
			object delimiter = GetListDelimiterValue (type);
			if (delimiter != null)
				size += GetByteSize (MessageTypes.Output | MessageTypes.Input,
				                     PackAttributes.PackRequest |
				                     PackAttributes.Request |
				                     PackAttributes.Response |
				                     PackAttributes.Results |
				                     PackAttributes.PackDownstream |
				                     PackAttributes.Downstream |
				                     PackAttributes.Upstream |
				                     PackAttributes.Internal,
				                     delimiter);
			
			return size;
		}

		public static object GetListDelimiterValue (Type listType)
		{
			// Only TkList types can have a delimiter. The first field of the element type that
			// carries ClassifiedListStopAttribute supplies it, and null means no delimiter.
			if (!IsGenericSubClass (listType, typeof (TkList<>))) return null;
			
			Type listElemType = listType.GetGenericArguments () [0];
			foreach (System.Reflection.FieldInfo fi in FieldGetter.GetFieldsInDeclareOrder (listElemType)) {
				object[] atts = fi.GetCustomAttributes (typeof(ClassifiedListStopAttribute), false);
				if (atts.Length > 0) return ((ClassifiedListStopAttribute)atts [0]).EndOfListClassifier;
			}
			return null;
		}
	}
}

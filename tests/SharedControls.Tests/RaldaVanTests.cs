/*
 * Tests the RaldaVan message editor, which shows a message's header and fields as rows of a
 * PropertyGrid. The helpers reach rows by label path, type text into a row or open its drop-down
 * editor the way the grid would, and read back both the displayed text and the message object. The
 * tests check parsing and formatting, list expansion, typed sub-objects, read-only and shown-field
 * masks, and the byte range the selected row covers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using AutoPacker;
using SharedControls.RaldaVan;
using TkMessages;
using Utilities;
using Xunit;

namespace SharedControls.Tests
{
	public class RaldaVanTests
	{
		static PropertyGrid Grid(RaldaVan.RaldaVan editor)
		{
			// The PropertyGrid is expected as the first control on the _pnlMain panel.
			return (PropertyGrid)Ui.Get<Panel>(editor, "_pnlMain").Controls[0];
		}

		static IEnumerable<GridItem> Rows(GridItem item)
		{
			return item.GridItems.Cast<GridItem>();
		}

		static GridItem Root(RaldaVan.RaldaVan editor)
		{
			// The root of the grid's item tree, whose children are the top-level rows.
			return Ui.Get<GridItem>(Grid(editor), "root_grid_item");
		}

		static GridItem Row(RaldaVan.RaldaVan editor, params string[] path)
		{
			GridItem item = Root(editor);
			foreach (string label in path)
				item = Rows(item).Single(r => r.Label == label);
			return item;
		}

		static string Shown(GridItem item)
		{
			// The text the grid would display for the row's current value.
			return (string)Ui.Call(item, "ConvertToString", item.Value);
		}

		/// <summary>Types text into a row as the grid's edit box does; returns the error, or null.</summary>
		static string Type(GridItem item, string text)
		{
			var args = new object[] { text, null };
			// Looks up the two-argument SetValue overload whose second parameter is an out string,
			// public or not, so the error text can be collected.
			var set = item.GetType().GetMethod("SetValue", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(object), typeof(string).MakeByRefType() }, null);
			bool ok = (bool)set.Invoke(item, args);
			// On failure the out slot in args holds the message, and a null message becomes
			// "refused", so a failed edit never returns null.
			return ok ? null : (string)args[1] ?? "refused";
		}

		static RaldaVan.RaldaVan Editor(TkMessageBase message)
		{
			return new RaldaVan.RaldaVan { Message = message, Width = 500, Height = 600 };
		}

		class DropDownService : IWindowsFormsEditorService
		{
			private readonly Action<Control> pick;
			public DropDownService(Action<Control> pick) { this.pick = pick; }
			public void CloseDropDown() { }
			/// <summary>
			/// Runs the pick action on the editor's control at once instead of showing it, so the
			/// edit finishes synchronously. Closing does nothing and dialogs are cancelled.
			/// </summary>
			public void DropDownControl(Control control) { pick(control); }
			public DialogResult ShowDialog(Form dialog) { return DialogResult.Cancel; }
		}

		/// <summary>Opens a row's drop-down as the grid does; pick plays the user inside it.</summary>
		static void DropDown(GridItem item, Action<Control> pick)
		{
			// EditValue gets the stub service, so pick sees the same control a user would.
			Ui.Call(item, "EditValue", new DropDownService(pick));
		}

		static UITypeEditorEditStyle EditStyle(GridItem item)
		{
			// Asks the row's UITypeEditor for its style with no context.
			return ((UITypeEditor)item.PropertyDescriptor.GetEditor(typeof(UITypeEditor))).GetEditStyle(null);
		}

		/// <summary>
		/// Five header rows come before each message's own fields.
		/// </summary>
		static readonly string[] Header = { "Message ID", "Correlation Tag", "Message Length", "Return Code", "Sequence Number" };

		[Fact]
		public void ShowsTheHeaderThenTheShownFields()
		{
			var editor = Editor(new SetLinkConfig());
			Assert.Equal(MessageTypes.Output, editor.MessageType);
			string[] fields = { "Link ID", "Link Flags", "Key", "Payload", "Host IP", "Host I Pv6", "Onu MAC", "Features", "Queues", "Options", "Slots", "Profile", "Internal" };
			var described = ((ICustomTypeDescriptor)Grid(editor).SelectedObject).GetProperties().Cast<PropertyDescriptor>().Select(p => p.DisplayName);
			// The descriptors keep declaration order; the grid's rows are compared sorted because
			// the grid may order them differently.
			Assert.Equal(Header.Concat(fields), described);
			Assert.Equal(Header.Concat(fields).OrderBy(l => l), Rows(Root(editor)).Select(r => r.Label).OrderBy(l => l));
			// A description joins the field's type and pack mode with its own text on a second
			// line.
			Assert.Equal("Type: U32 <Pack Only>" + Environment.NewLine + "Flags of the link", Row(editor, "Link Flags").PropertyDescriptor.Description);
			Assert.StartsWith("Type: U8 <Pack/Unpack>", Row(editor, "Internal").PropertyDescriptor.Description);
			Assert.StartsWith("Type: Count List U8 <QueueEntry>", Row(editor, "Queues").PropertyDescriptor.Description);

			editor.MessageHeader = new TkMessageHeader { HasMessageLength = false, HasReturnCode = false };
			// Turning off Message Length and Return Code in the header removes those two rows.
			Assert.Equal(new[] { "Correlation Tag", "Message ID", "Sequence Number" }, Rows(Root(editor)).Select(r => r.Label).Where(Header.Contains).OrderBy(l => l));

			editor.Message = new GetLinkStatus();
			Assert.Equal(MessageTypes.Input, editor.MessageType);
			// This input message shows a signed value.
			Assert.Equal("-5", Shown(Row(editor, "Offset")));
		}

		[Fact]
		public void NumericFieldsTakeDecimalAndHexText()
		{
			var message = new SetLinkConfig();
			var editor = Editor(message);
			// Hex input is accepted, but this field displays its value in decimal.
			Assert.Null(Type(Row(editor, "Link ID"), "0x10"));
			Assert.Equal(16, message.LinkID);
			Assert.Equal("16", Shown(Row(editor, "Link ID")));
			Assert.Null(Type(Row(editor, "Link Flags"), "4096"));
			// Link Flags displays in hex: 4096 becomes 0x1000.
			Assert.Equal("0x1000", Shown(Row(editor, "Link Flags")));
			Assert.Contains("'abc' is not a valid U16", Type(Row(editor, "Link ID"), "abc"));
			// 70000 is past the U16 maximum of 65535, so it is refused and the earlier 16 stays.
			Assert.NotNull(Type(Row(editor, "Link ID"), "70000"));
			Assert.Equal(16, message.LinkID);
		}

		[Fact]
		public void ByteStringsAndAddressesParseAndPrint()
		{
			var message = new SetLinkConfig();
			var editor = Editor(message);
			editor.OltMacGetter = () => new[] { TkMacAddr.Parse("00:00:00:00:00:01") };
			editor.OnuMacGetter = () => new[] { TkMacAddr.Parse("00:00:00:00:00:02"), TkMacAddr.Parse("00:00:00:00:00:01") };
			editor.LinkMacGetter = () => new[] { TkMacAddr.Parse("00:00:00:00:00:03") };

			Assert.Null(Type(Row(editor, "Key"), "0xA1B2"));
			// Key has a fixed four-byte length, so the two typed bytes are padded with zeros on
			// the right.
			Assert.Equal("A1B20000", Shown(Row(editor, "Key")));
			Assert.Null(Type(Row(editor, "Payload"), "0102a"));
			// An odd trailing digit becomes the high nibble: "a" gives 0xA0.
			Assert.Equal(new byte[] { 1, 2, 0xA0 }, message.Payload.ToArray());
			Assert.Equal("0102A0", Shown(Row(editor, "Payload")));
			Assert.NotNull(Type(Row(editor, "Key"), "xyz"));

			Assert.Null(Type(Row(editor, "Host IP"), "192.168.1.7"));
			Assert.Equal("192.168.1.7", Shown(Row(editor, "Host IP")));
			// Three octets are not a full IPv4 address.
			Assert.NotNull(Type(Row(editor, "Host IP"), "1.2.3"));
			Assert.Null(Type(Row(editor, "Host I Pv6"), "fe80::2"));
			Assert.Equal(TkIpV6Addr.Parse("fe80::2"), message.HostIPv6);
			Assert.Null(Type(Row(editor, "Onu MAC"), "00-aa-bb-cc-dd-ee"));
			// Dashes are accepted on input; output uses colons and upper case.
			Assert.Equal("00:AA:BB:CC:DD:EE", Shown(Row(editor, "Onu MAC")));

			string[] offered = null;
			DropDown(Row(editor, "Onu MAC"), c =>
			{
				var list = (ListBox)c;
				offered = list.Items.Cast<object>().Select(o => o.ToString()).ToArray();
				list.SelectedIndex = 1;
			});
			// The getters give 01, then 02 and 01, then 03; the repeated 01 is offered once.
			Assert.Equal(new[] { "00:00:00:00:00:01", "00:00:00:00:00:02", "00:00:00:00:00:03" }, offered);
			Assert.Equal(TkMacAddr.Parse("00:00:00:00:00:02"), message.OnuMAC);
		}

		[Fact]
		public void FlagsFieldEditsThroughTheBitmapDropDown()
		{
			var message = new SetLinkConfig();
			var editor = Editor(message);
			Assert.Equal(UITypeEditorEditStyle.DropDown, EditStyle(Row(editor, "Features")));
			DropDown(Row(editor, "Features"), c =>
			{
				var boxes = c.Controls.OfType<EnumBitmapControl>().Single().Controls.OfType<CheckBox>().ToList();
				Assert.Equal(new[] { "Fec", "Encryption", "Oam" }, boxes.Select(b => b.Text));
				// Fec starts checked from the new message's value, and ticking Encryption adds its
				// bit.
				Assert.True(boxes[0].Checked);
				boxes[1].Checked = true;
			});
			Assert.Equal(LinkFeatures.Fec | LinkFeatures.Encryption, message.Features);
		}

		[Fact]
		public void ListsExpandToCountItemsAndDelimiter()
		{
			var message = new SetLinkConfig();
			var editor = Editor(message);
			Assert.Equal(new[] { "Count", "Queues [0]", "Queues [1]" }, Rows(Row(editor, "Queues")).Select(r => r.Label));
			// A count list shows a Count row, then one row per item; here the count is 2.
			Assert.Equal((byte)2, Row(editor, "Queues", "Count").Value);
			Assert.Equal(new[] { "Queue", "Size" }, Rows(Row(editor, "Queues", "Queues [1]")).Select(r => r.Label));
			// A delimited list shows a Delimiter row holding 0xFF plus its items, compared sorted.
			Assert.Equal(new[] { "Delimiter", "Options [0]" }, Rows(Row(editor, "Options")).Select(r => r.Label).OrderBy(l => l));
			Assert.Equal((byte)0xFF, Row(editor, "Options", "Delimiter").Value);

			DropDown(Row(editor, "Queues"), c => c.Controls.OfType<NumericUpDown>().Single().Value = 3);
			Assert.Equal(3, message.Queues.Count);
			// A count of 3 gives the Count row plus three item rows.
			Assert.Equal(4, Rows(Row(editor, "Queues")).Count());
			// Slots has no editor of its own, yet still expands to its two items.
			Assert.Equal(UITypeEditorEditStyle.None, EditStyle(Row(editor, "Slots")));
			Assert.Equal(new[] { "Slots [0]", "Slots [1]" }, Rows(Row(editor, "Slots")).Select(r => r.Label));
		}

		[Fact]
		public void ClassifiedFieldChoosesItsType()
		{
			var message = new SetLinkConfig();
			var editor = Editor(message);
			GridItem profile = Row(editor, "Profile");
			var ui = (UITypeEditor)profile.PropertyDescriptor.GetEditor(typeof(UITypeEditor));
			Func<Color> swatch = () =>
			{
				using (var bmp = new Bitmap(20, 20))
				using (var g = Graphics.FromImage(bmp))
				{
					ui.PaintValue(new PaintValueEventArgs(null, Row(editor, "Profile").Value, g, new Rectangle(0, 0, 20, 20)));
					return bmp.GetPixel(1, 10);
				}
			};
			Assert.True(ui.GetPaintValueSupported(null));
			// An unset Profile paints dark gray and has no rows.
			Assert.Equal(Color.DarkGray.ToArgb(), swatch().ToArgb());
			Assert.Empty(Rows(profile));

			string[] offered = null;
			DropDown(profile, c =>
			{
				var list = (ListBox)c;
				offered = list.Items.Cast<string>().ToArray();
				list.SelectedIndex = 0;
			});
			Assert.Equal(new[] { "RateProfile", "DelayProfile" }, offered);
			Assert.IsType<RateProfile>(message.Profile);
			// After choosing RateProfile the swatch turns green and the row expands to that type's
			// fields.
			Assert.Equal(Color.Green.ToArgb(), swatch().ToArgb());
			Assert.Equal(new[] { "Kind", "Rate" }, Rows(Row(editor, "Profile")).Select(r => r.Label));
		}

		[Fact]
		public void AnEditKeepsTheRowsExpandedAndTheEditedRowSelected()
		{
			var editor = Editor(new SetLinkConfig());
			PropertyGrid grid = Grid(editor);
			grid.SelectedGridItem = Row(editor, "Profile");
			DropDown(Row(editor, "Profile"), c => ((ListBox)c).SelectedIndex = 0);
			// The row is fetched again after the edit and must be the same item, still selected
			// and expanded; other expanded rows stay expanded too.
			Assert.Same(Row(editor, "Profile"), grid.SelectedGridItem);
			Assert.True(grid.SelectedGridItem.Expanded);
			Assert.True(Row(editor, "Queues", "Queues [1]").Expanded);
		}

		[Fact]
		public void MasksAndReadOnlyLimitTheFields()
		{
			var editor = Editor(new SetLinkConfig());
			Assert.Null(Type(Row(editor, "Correlation Tag"), "5"));
			// Return Code takes an enum member name.
			Assert.Null(Type(Row(editor, "Return Code"), "Busy"));
			Assert.Null(Type(Row(editor, "Sequence Number"), "9"));
			Assert.Equal(5, editor.MessageHeader.CorrelationTag);
			Assert.Equal(OltMessages.ReturnCodes.Busy, editor.MessageHeader.ReturnCode);
			Assert.Equal(9, editor.MessageHeader.SequenceNumber);
			// Message ID can't be edited even with no mask set.
			Assert.True(Row(editor, "Message ID").PropertyDescriptor.IsReadOnly);

			editor.EditableFieldsMask = PackAttributes.Internal;
			// With only Internal editable, Link ID and each list item become read-only.
			Assert.True(Row(editor, "Link ID").PropertyDescriptor.IsReadOnly);
			Assert.False(Row(editor, "Internal").PropertyDescriptor.IsReadOnly);
			Assert.True(Row(editor, "Queues", "Queues [0]").PropertyDescriptor.IsReadOnly);

			editor.ReadOnly = true;
			// ReadOnly overrides the mask and locks the header rows too.
			Assert.True(Row(editor, "Internal").PropertyDescriptor.IsReadOnly);
			Assert.True(Row(editor, "Correlation Tag").PropertyDescriptor.IsReadOnly);

			editor.ShownFieldsMask = PackAttributes.Internal;
			// The shown mask hides each field but Internal, while the header rows stay.
			Assert.Equal(Header.Concat(new[] { "Internal" }).OrderBy(l => l), Rows(Root(editor)).Select(r => r.Label).OrderBy(l => l));
		}

		[Fact]
		public void SelectionGivesTheBytesItCovers()
		{
			var message = new SetLinkConfig();
			var editor = Editor(message);
			int selections = 0, edits = 0;
			editor.SelectedBytesChanged += (s, e) => selections++;
			editor.ItemValueChanged += (s, e) => edits++;
			PropertyGrid grid = Grid(editor);

			grid.SelectedGridItem = Row(editor, "Link Flags");
			// Offsets count from the start of the header: 10 header bytes plus the 2-byte Link ID
			// put Link Flags at 12, and as a U32 it spans 4 bytes.
			Assert.Equal(5 * 2 + 2, editor.SelectedBytesOffset);
			Assert.Equal(4, editor.SelectedBytesLength);
			grid.SelectedGridItem = Row(editor, "Queues", "Queues [1]", "Size");
			// The earlier fields' bytes add up to 53, where this Size begins; it spans 2 bytes.
			Assert.Equal(10 + 2 + 4 + 4 + 1 + 4 + 16 + 6 + 1 + 1 + 3 + 1, editor.SelectedBytesOffset);
			Assert.Equal(2, editor.SelectedBytesLength);
			// One event per selection.
			Assert.Equal(2, selections);

			Type(Row(editor, "Link ID"), "3");
			// One ItemValueChanged per accepted edit.
			Assert.Equal(1, edits);

			editor.CollapseAll();
			Assert.False(Row(editor, "Queues").Expanded);
			editor.ExpandAll();
			Assert.True(Row(editor, "Queues").Expanded);

			editor.SuppressRepopulate = true;
			editor.ShownFieldsMask = PackAttributes.Internal;
			editor.SuppressRepopulate = false;
			// The mask change made while SuppressRepopulate was set did not rebuild the rows;
			// RefreshFields applies it.
			Assert.Contains("Link ID", Rows(Root(editor)).Select(r => r.Label));
			editor.RefreshFields();
			Assert.DoesNotContain("Link ID", Rows(Root(editor)).Select(r => r.Label));
		}
	}
}

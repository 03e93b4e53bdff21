/*
 * Drives each shared control through its public members, simulated keys, clicks and protected
 * handlers, then checks the values, text, events and pixels that result. Most tests build a bare
 * control; those that need focus, visibility or layout first place it on a form through Ui.Host.
 * Clipboard tests read and write the system clipboard, so they depend on it being free while they
 * run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SharedControls.Tests
{
	public class BasicControlsTests
	{
		[Fact]
		public void ByteStringBoxBuildsBytesFromHexKeys()
		{
			// Typing four hex digits should give two bytes, shown in upper case with the default
			// space between them.
			var box = new ByteStringBox();
			Ui.Type(box, "abcd");
			Assert.Equal(new byte[] { 0xAB, 0xCD }, box.Value);
			Assert.Equal("AB CD", box.Text);

			// A key that is not a hex digit is expected to leave both bytes and text unchanged.
			Ui.Type(box, "z");
			Assert.Equal("AB CD", box.Text);

			// Changing the separator reformats the bytes already held, and later values use the
			// new separator too.
			box.ByteSeparator = '-';
			Assert.Equal("AB-CD", box.Text);
			box.Value = new byte[] { 1, 0xFE };
			Assert.Equal("01-FE", box.Text);
		}

		[Fact]
		public void ByteStringBoxStopsAtMaximumLength()
		{
			var box = new ByteStringBox { MaximumLength = 2 };
			// With room for two bytes, "12345" fills 0x12 and 0x34 and the fifth digit is dropped.
			Ui.Type(box, "12345");
			Assert.Equal(new byte[] { 0x12, 0x34 }, box.Value);

			// Raising the limit to three leaves room for one more byte, so of the pasted "56 78"
			// and the typed 9 only 0x56 is kept.
			box.MaximumLength = 3;
			Clipboard.SetText("56 78");
			Ui.Call(box, "OnKeyDown", new KeyEventArgs(Keys.V | Keys.Control));
			Ui.Type(box, "9");
			Assert.Equal(new byte[] { 0x12, 0x34, 0x56 }, box.Value);
		}

		[Fact]
		public void TextBoxWithValidationCommitsValidAndRevertsInvalidText()
		{
			// Text is accepted only when the validator passes, so "bad" set through Text falls
			// back to the last good value "ok1".
			var box = new TextBoxWithValidation { Validator = s => s.StartsWith("ok") };
			box.Text = "ok1";
			box.Text = "bad";
			Assert.Equal("ok1", box.Text);

			// Editing through SelectedText and then raising Validated should follow the same rule:
			// "nope" is reverted, "ok2" is kept.
			box.SelectAll();
			box.SelectedText = "nope";
			Ui.Call(box, "OnValidated", EventArgs.Empty);
			Assert.Equal("ok1", box.Text);

			box.SelectAll();
			box.SelectedText = "ok2";
			Ui.Call(box, "OnValidated", EventArgs.Empty);
			Assert.Equal("ok2", box.Text);
		}

		[Fact]
		public void FloatingPointInputBoxRoundTripsAFloat()
		{
			var box = new FloatingPointInputBox();
			box.Value = 2.75f;
			// Text that does not parse as a float must not change the value held.
			box.Text = "not a number";
			Assert.Equal(2.75f, box.Value);
		}

		[Fact]
		public void TypedTextIsCheckedOnLeavingAndOnEnter()
		{
			var box = new FloatingPointInputBox { Value = 3.5f };
			var other = new TextBox();
			int changes = 0;
			box.TextChanged += (s, e) => changes++;
			using (var form = Ui.Host(box))
			{
				form.Controls.Add(other);
				// Both strings are typed and then focus moves away; "-2.5" is committed, and
				// "1..2" fails to parse, so the value stays at -2.5 after each pass.
				foreach (string typed in new[] { "-2.5", "1..2" })
				{
					box.Focus();
					box.SelectAll();
					Ui.Keys(box, typed);
					other.Focus();
					Assert.Equal(-2.5f, box.Value);
				}
				box.Focus();
				box.SelectAll();
				// The counter is reset so that it counts only the typing of "12" and Enter, for
				// which exactly one TextChanged is expected.
				changes = 0;
				Ui.Keys(box, "12\r");
				Assert.Equal(1, changes);
				Assert.Equal(12f, box.Value);
			}
		}

		[Fact]
		public void CharacterGridEditsLines()
		{
			var grid = new CharacterGridControl { Lines = new[] { "ab", "cd" } };
			// Points are column and line, so (1, 0) sits between 'a' and 'b'; inserting 'x' gives
			// "axb", and the newline splits it into "ax" and "b" with the cursor at the start of
			// the new line.
			grid.CursorLocation = new Point(1, 0);
			grid.InsertChar('x');
			grid.InsertChar('\n');
			Assert.Equal(new[] { "ax", "b", "cd" }, grid.Lines);
			Assert.Equal(new Point(0, 1), grid.CursorLocation);

			grid.SaveCursorPosition();
			grid.CursorLocation = new Point(2, 2);
			// At column 2 of "cd" the backspace is at the end of the line, so the line shortens to
			// "c".
			grid.DoBackspace();
			Assert.Equal("c", grid.Lines[2]);
			// Loading restores the position saved before the cursor was moved, (0, 1).
			grid.LoadCursorPosition();
			Assert.Equal(new Point(0, 1), grid.CursorLocation);

			grid.Lines = new[] { "one", "abcdef", "three" };
			grid.CursorLocation = new Point(2, 1);
			// Clearing to the cursor blanks columns 0 to 2 inclusive, giving three spaces before
			// "def".
			grid.ClearLineToCursor();
			Assert.Equal("   def", grid.Lines[1]);
			grid.CursorLocation = new Point(4, 1);
			// From column 4, "   def" loses "ef" and becomes "   d".
			grid.ClearLineFromCursor();
			Assert.Equal("   d", grid.Lines[1]);
			// Lines above the cursor become empty and the cursor line is blanked through column 4,
			// leaving four spaces.
			grid.ClearToCursor();
			Assert.Equal(new[] { "", "    ", "three" }, grid.Lines);
			grid.CursorLocation = new Point(0, 1);
			grid.ClearFromCursor();
			Assert.Equal(new[] { "", "" }, grid.Lines);
			grid.ClearAll();
			Assert.Empty(grid.Lines);

			grid.Lines = new[] { "abc", "def" };
			grid.CursorLocation = new Point(3, 0);
			// A newline at the end of "abc" splits off an empty line instead of moving text.
			grid.InsertChar('\n');
			Assert.Equal(new[] { "abc", "", "def" }, grid.Lines);
			Assert.Equal(new Point(0, 1), grid.CursorLocation);

			grid.Lines = new[] { "abcde" };
			grid.CursorLocation = new Point(2, 0);
			// Unlike at a line's end, a backspace inside "abcde" replaces 'b' with a space and
			// keeps the line length, giving "a cde".
			grid.DoBackspace();
			Assert.Equal("a cde", grid.Lines[0]);
		}

		[Fact]
		public void CharacterGridCopiesTheSelection()
		{
			var grid = new CharacterGridControl { Lines = new[] { "abc", "def" } };
			// Selecting from (1, 0) to (1, 1) copies "bc" and "de": the end column is included and
			// lines are joined with Environment.NewLine.
			grid.SelectionStart = new Point(1, 0);
			grid.SelectionEnd = new Point(1, 1);
			grid.CopySelectedText();
			Assert.Equal("bc" + Environment.NewLine + "de", Clipboard.GetText());
		}

		[Fact]
		public void TerminalOutputStreamParsesCharactersAndEscapes()
		{
			var stream = new TerminalOutputStream();
			// Process returns null for input that yields no entry, such as '\r' and each escape
			// character before its sequence ends, so the ten-odd characters give five entries.
			var entries = "a\r\n\b\x1b[2;5H\x1b[?25l".Select(stream.Process).Where(e => e != null).ToList();
			Assert.Equal('a', entries[0].Character);
			Assert.Equal('\n', entries[1].Character);
			Assert.Equal(TerminalOutputStream.EscapeSeqType.Backspace, entries[2].EscapeSeq.EscapeCode);
			Assert.Equal(TerminalOutputStream.EscapeSeqType.MoveCursorToRowAndColumn, entries[3].EscapeSeq.EscapeCode);
			// The "2;5" in the cursor-move sequence is expected as the parameters 2 and 5 in
			// order.
			Assert.Equal(new List<int> { 2, 5 }, entries[3].EscapeSeq.Parameters);
			Assert.Equal(TerminalOutputStream.EscapeSeqType.HideCursor, entries[4].EscapeSeq.EscapeCode);
			Assert.Equal(5, entries.Count);
		}

		/// <summary>
		/// Log entry with fixed colours; Header and BodyLines are the only members that vary
		/// between tests.
		/// </summary>
		class LogEntry : ICollapsableLogEntry
		{
			public LogEntry(string header, params string[] body) { Header = header; BodyLines = body; }
			public string Header { get; private set; }
			public IList<string> BodyLines { get; private set; }
			public Color TextColor { get { return Color.Black; } }
			public Color BackgroundColor { get { return Color.White; } }
			public Color HoverTextColor { get { return Color.Blue; } }
			public Color HoverBackgroundColor { get { return Color.LightBlue; } }
			public Color HoverBorderColor { get { return Color.Blue; } }
			public Color SelectedBackgroundColor { get { return Color.LightGray; } }
			public Color SelectedBorderColor { get { return Color.Gray; } }
		}

		[Fact]
		public void CollapsableLogKeepsSelectsAndExpandsEntries()
		{
			// With a capacity of three, adding a fourth entry drops the oldest, "dropped".
			var log = new CollapsableLog { Size = new Size(300, 200), BufferCapacity = 3 };
			var first = new LogEntry("first", "body 1", "body 2");
			var second = new LogEntry("second");
			log.AddEntry(new LogEntry("dropped"));
			log.AddEntry(first);
			log.AddEntry(second);
			log.AddEntry(new LogEntry("removed"));
			Assert.Equal(new[] { "first", "second", "removed" }, log.GetAllEntries().Select(e => e.Header));
			log.RemoveEntry(log.GetAllEntries().Last());
			Assert.Equal(2, log.GetAllEntries().Count());

			// The click points step by 16 per entry from a top of 2, so 2 + 16 + 4 falls on the
			// second entry.
			Ui.Click(log, 40, 2 + 16 + 4);
			Assert.Same(second, log.GetSelectedEntries().Single());

			Ui.Click(log, 6, 2 + 4);	// the first entry's expand box
			// With the first entry expanded, its two body lines take rows one and two, so the
			// second entry moves to row three and is clicked there.
			Ui.Click(log, 40, 2 + 16 * 3 + 4);
			Assert.Same(second, log.GetSelectedEntries().Single());

			// After the first entry is selected and the Collapse menu item is used, the second
			// entry is back on row one.
			Ui.Click(log, 40, 2 + 4);
			Ui.Get<ToolStripMenuItem>(log, "_cxtMnuCollapse").PerformClick();
			Ui.Click(log, 40, 2 + 16 + 4);
			Assert.Same(second, log.GetSelectedEntries().Single());

			// Painting the log into a bitmap only checks that drawing the current state runs
			// without throwing.
			using (var bmp = new Bitmap(300, 200))
			using (var g = Graphics.FromImage(bmp))
				Ui.Call(log, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 300, 200)));
		}

		[Fact]
		public void CollapsableLogMenuShowsExtraItems()
		{
			var log = new CollapsableLog();
			log.ExtraMenuItemGetter = () => new[] { new ToolStripMenuItem("Extra") };
			var menu = Ui.Get<ContextMenuStrip>(log, "_cxtMnuMain");
			// Opening the menu twice must not add the extra items twice; exactly one "Extra" is
			// expected.
			Ui.Call(menu, "OnOpening", new System.ComponentModel.CancelEventArgs());
			Ui.Call(menu, "OnOpening", new System.ComponentModel.CancelEventArgs());
			Assert.Equal(1, menu.Items.Cast<ToolStripItem>().Count(i => i.Text == "Extra"));
		}

		[Fact]
		public void CascadingListBoxDrillsDownToALeaf()
		{
			var box = new CascadingListBox();
			var a2 = new CascadingListBox.Item("A2");
			box.Items.Add(new CascadingListBox.Item("A", new CascadingListBox.Item("A1"), a2));
			box.Items.Add(new CascadingListBox.Item("B"));
			box.Repopulate();
			int changes = 0;
			box.SelectionChanged += (s, e) => changes++;
			using (Ui.Host(box))
			{
				var lists = Ui.Get<System.Collections.IList>(box, "listBoxes").Cast<ListBox>().ToList();
				// Picking "A" in the first list shows the second list with A's two children;
				// picking "A2" makes it the leaf, and each pick raises SelectionChanged once.
				lists[0].SelectedIndex = 0;
				Assert.True(lists[1].Visible);
				Assert.Equal(2, lists[1].Items.Count);
				lists[1].SelectedIndex = 1;
				Assert.Same(a2, box.SelectedLeafItem);
				Assert.Equal(2, changes);

				// Selecting the top-level leaf "B" hides the second list, and an item not in the
				// tree reads back as no selection.
				box.SelectedLeafItem = box.Items[1];
				Assert.False(lists[1].Visible);
				Assert.Same(box.Items[1], box.SelectedLeafItem);
				box.SelectedLeafItem = new CascadingListBox.Item("not in the tree");
				Assert.Null(box.SelectedLeafItem);
			}
		}

		[Fact]
		public void TreeBoxSkipsItemsThatCannotBeSelected()
		{
			var tree = new TreeBox();
			tree.Items.Add(new TreeBoxItem("root", null, false, true, 0));
			tree.Items.Add(new TreeBoxItem("child", null, true, true, 1));
			tree.Items.Add(new TreeBoxItem("disabled", null, false, false, 1));
			tree.Items.Add(new TreeBoxItem("last", null, true, true, 1));
			var changes = new List<Tuple<int, int>>();
			tree.SelectionReallyChanged += (s, o, n) => changes.Add(Tuple.Create(o, n));
			using (Ui.Host(tree))
			{
				// Index 2 is disabled, so setting it leaves the selection at 3; setting index 0 is
				// expected to land on index 1. The event fires only for those two real changes,
				// not for the request that left the selection at 3.
				tree.SelectedIndex = 3;
				tree.SelectedIndex = 2;
				Assert.Equal(3, tree.SelectedIndex);
				tree.SelectedIndex = 0;
				Assert.Equal(1, tree.SelectedIndex);
				Assert.Equal(new[] { Tuple.Create(-1, 3), Tuple.Create(0, 1) }, changes);
				using (var bmp = new Bitmap(200, 20))
				using (var g = Graphics.FromImage(bmp))
					Ui.Call(tree, "OnDrawItem", new DrawItemEventArgs(g, tree.Font, new Rectangle(0, 0, 200, 20), 3, DrawItemState.None));
			}
		}

		[Fact]
		public void ErrorOverlayPanelShowsTheExceptionAndHides()
		{
			var panel = new ErrorOverlayPanel();
			// The exception is thrown and caught so it has a stack trace, which should name this
			// test method.
			try { throw new InvalidOperationException("went wrong"); }
			catch (Exception ex) { panel.SetDisplay(ex); }
			Assert.Equal("went wrong", panel.TitleLabel);
			Assert.Equal("(InvalidOperationException)", panel.TypeLabel);
			Assert.Contains("ErrorOverlayPanelShowsTheExceptionAndHides", panel.StackLabel);
			int hidden = 0;
			panel.HideSignaled += (s, e) => hidden++;
			Ui.Get<Button>(panel, "btnHide").PerformClick();
			Assert.Equal(1, hidden);
		}

		[Fact]
		public void HelpButtonShowsItsImagesAndText()
		{
			var help = new HelpButton();
			// A size set from outside is expected to be overridden back to 16 by 16.
			help.Size = new Size(50, 50);
			Assert.Equal(new Size(16, 16), help.Size);
			var pic = Ui.Get<PictureBox>(help, "picBoxMain");
			Image normal = pic.Image;
			Assert.NotNull(normal);
			// Entering the picture box should swap in a different, non-null image.
			Ui.Call(pic, "OnMouseEnter", EventArgs.Empty);
			Assert.NotSame(normal, pic.Image);
			Assert.NotNull(pic.Image);

			// The second localizable value becomes the help text, and both values read back
			// unchanged.
			help.LocalizableValues = new[] { "Title", "Some help" };
			Assert.Equal("Some help", help.HelpText);
			Assert.Equal(new[] { "Title", "Some help" }, help.LocalizableValues);
		}

		[Fact]
		public void LabeledProgressBarKeepsCurrentInRangeAndPaints()
		{
			var bar = new LabeledProgressBar { Max = 10, Current = 4, Label = "four" };
			// 11 is above Max 10 and 5 is above Current 4, so both assignments are rejected and
			// the old values stay.
			bar.Current = 11;
			bar.Min = 5;
			Assert.Equal(4, bar.Current);
			Assert.Equal(0, bar.Min);
			bar.LocalizableValues = new[] { "done" };
			Assert.Equal("done", bar.Label);
			using (Ui.Host(bar))
			using (var bmp = new Bitmap(bar.Width, bar.Height))
			{
				bar.DrawToBitmap(bmp, new Rectangle(Point.Empty, bar.Size));
				// With 4 of 10 done, one tenth of the width lies inside the filled part, which is
				// expected to be blue.
				Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(bar.Width / 10, bar.Height / 2).ToArgb());
			}
		}

		[Fact]
		public void FilterSymbolsAndSuperClear()
		{
			// The operators are expected in this sorted order, each shown by its symbol or phrase.
			Assert.Equal(new[] { "Never Match", "==", "!=", "<=", ">=", "Field Exists", "Field Not Exist", "Always Match" },
				FilterRulesCommon.GetFilterOperatorsSorted().Select(FilterRulesCommon.GetFilterOperatorSymbol));
			var panel = new Panel();
			var inner = new Panel();
			inner.Controls.AddRange(new Control[] { new Label(), new Label() });
			// The list holds the top-level controls plus the two labels nested in the inner panel,
			// so SuperClear must dispose the nested ones as well as empty the outer panel.
			var all = new Control[] { new Label(), inner, new Label() }.Concat(inner.Controls.Cast<Control>()).ToList();
			panel.Controls.AddRange(all.Take(3).ToArray());
			SharedControlCommon.SuperClear(panel);
			Assert.Empty(panel.Controls);
			Assert.All(all, c => Assert.True(c.IsDisposed));
		}
	}
}

/*
 * Drives the character-grid family of controls by calling their protected mouse, wheel and key
 * handlers through Ui.Call. The scrollable grid's bars are checked against its content, and the
 * selectable grid's drag order is checked. The terminal is fed text with ANSI escape sequences,
 * and the serial terminal is tested against an in-memory port. Controls are placed on a shown form
 * with Ui.Host.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GenericSerialPort;
using Xunit;

namespace SharedControls.Tests
{
	public class TerminalTests
	{
		/// <summary>
		/// The point is one pixel inside the top-left corner of cell (x, y). With 8 by 16 cells,
		/// cell (5, 2) maps to (41, 33).
		/// </summary>
		static Point CellCenter(CharacterGridControl grid, int x, int y)
		{
			return new Point(x * grid.CellSize.Width + 1, y * grid.CellSize.Height + 1);
		}

		static void Mouse(CharacterGridControl grid, string handler, int x, int y)
		{
			Point p = CellCenter(grid, x, y);
			Ui.Call(grid, handler, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
		}

		/// <summary>
		/// Runs at most 200 rounds of about 10 ms each and returns quietly on timeout, leaving the
		/// following assertion to report the failure.
		/// </summary>
		static void PumpUntil(Func<bool> done)
		{
			for (int i = 0; i < 200 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		[Fact]
		public void ScrollBarsFollowTheContent()
		{
			var view = new ScrollableCharacterGridControl { Size = new Size(200, 100) };
			using (Ui.Host(view))
			{
				var grid = view.CharacterGrid;
				var vBar = Ui.Get<VScrollBar>(view, "vScrollMain");
				var hBar = Ui.Get<HScrollBar>(view, "hScrollMain");
				Assert.False(vBar.Enabled);
				grid.Lines = Enumerable.Range(0, 50).Select(i => "line " + i).ToArray();
				Assert.True(vBar.Enabled);
				// Maximum - LargeChange + 1 is the highest reachable top row, which should equal
				// 50 minus the visible row count.
				Assert.Equal(50 - grid.ControlSizeInCells.Height, vBar.Maximum - vBar.LargeChange + 1);
				Assert.False(hBar.Enabled);

				vBar.Value = 10;
				Assert.Equal(10, grid.TopRow);
				// A wheel delta of -120 is one notch down and scrolls 10 to 11.
				Ui.Call(grid, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
				Assert.Equal(11, grid.TopRow);

				// A 500-character line is wider than 200 pixels, so the horizontal bar turns on.
				// Replacing Lines resets TopRow to 0.
				grid.Lines = new[] { new string('x', 500) };
				Assert.True(hBar.Enabled);
				Assert.Equal(0, grid.TopRow);
				hBar.Value = 7;
				Assert.Equal(7, grid.LeftColumn);

				grid.Lines = new[] { new string('x', 100), new string('y', 80) };
				// The cursor sits on row 2, below both lines, so both are blanked. Both entries
				// remain, and with no width left the horizontal bar turns off.
				grid.CursorLocation = new Point(0, 2);
				grid.ClearToCursor();
				Assert.Equal(new[] { "", "" }, grid.Lines);
				Assert.False(hBar.Enabled);
			}
		}

		[Fact]
		public void DraggingSelectsInReadingOrderAndAClickClears()
		{
			var view = new SelectableCharacterGridControl { Size = new Size(300, 150) };
			using (Ui.Host(view))
			{
				var grid = view.CharacterGrid;
				grid.Lines = new[] { "first line", "second line", "third line" };
				// The drag runs backward from (5, 2) to (1, 0). The selection is expected back in
				// reading order.
				Mouse(grid, "OnMouseDown", 5, 2);
				Mouse(grid, "OnMouseMove", 1, 0);
				Mouse(grid, "OnMouseUp", 1, 0);
				Assert.Equal(new Point(1, 0), grid.SelectionStart);
				Assert.Equal(new Point(5, 2), grid.SelectionEnd);

				// A press and release with no move clears the selection to (-1, -1).
				Mouse(grid, "OnMouseDown", 3, 1);
				Mouse(grid, "OnMouseUp", 3, 1);
				Assert.Equal(new Point(-1, -1), grid.SelectionStart);
				Assert.Equal(new Point(-1, -1), grid.SelectionEnd);
			}
		}

		[Fact]
		public void TerminalFollowsOutputAndEscapeSequences()
		{
			var term = new TerminalGridControl { Size = new Size(300, 100) };
			using (Ui.Host(term))
			{
				var grid = term.CharacterGrid;
				term.ProcessMultiCharacterInput("hello\r\nworld");
				Assert.Equal(new[] { "hello", "world" }, grid.Lines);
				// Cursor up keeps column 5.
				term.ProcessMultiCharacterInput("\x1b[A");
				Assert.Equal(new Point(5, 0), grid.CursorLocation);
				// Left 2 gives (3, 0), down gives (3, 1), and right gives (4, 1).
				term.ProcessMultiCharacterInput("\x1b[2D\x1b[B\x1b[C");
				Assert.Equal(new Point(4, 1), grid.CursorLocation);
				// Save, move to row 1 column 2 (one-based, so (1, 0)), then erase to line end,
				// which leaves "h".
				term.ProcessMultiCharacterInput("\x1b[s\x1b[1;2H\x1b[K");
				Assert.Equal(new[] { "h", "world" }, grid.Lines);
				term.ProcessMultiCharacterInput("\x1b[u\x1b[?25l");
				Assert.Equal(new Point(4, 1), grid.CursorLocation);
				Assert.False(grid.CursorVisible);
				term.ProcessMultiCharacterInput("\x1b[?25h\x1b[2J\x1b[K\x1b[1J");
				Assert.True(grid.CursorVisible);
				Assert.Empty(grid.Lines);
				foreach (string clear in new[] { "\x1b[2K", "\x1b[1K", "\x1b[1J" })
				{
					// Each clear removes "abc" but leaves the cursor at column 3, so "xyz" follows
					// three spaces. The 2J at the end of each round resets the grid.
					term.ProcessMultiCharacterInput("abc" + clear + "xyz\r\nnext");
					Assert.Equal(new[] { "   xyz", "next" }, grid.Lines);
					term.ProcessMultiCharacterInput("\x1b[2J");
				}

				// Thirty lines overflow the view, so the grid should scroll until the cursor row
				// is the last visible row.
				term.ProcessMultiCharacterInput(string.Concat(Enumerable.Range(0, 30).Select(i => i + "\n")));
				Assert.Equal(grid.CursorLocation.Y - grid.ControlSizeInCells.Height + 1, grid.TopRow);

				char typed = '\0';
				term.UserCharacterProduced += (s, e) => typed = e.Character;
				Ui.Call(grid, "OnKeyPress", new KeyPressEventArgs('q'));
				Assert.Equal('q', typed);

				Clipboard.SetText("pasted");
				term.PasteCharacterInput();
				Assert.Equal("pasted", grid.Lines.Last());
			}
		}

		[Fact]
		public void SerialTerminalShowsReceivedBytesAndWritesTypedKeys()
		{
			var port = new MemorySerialPort();
			var term = new SerialTerminalControl { Size = new Size(300, 100), SerialPort = port };
			var grid = term.CharacterGrid;
			// Bytes arrive on a worker thread before the control is hosted. The grid is expected
			// to stay empty until the form is shown and messages are pumped.
			Task.Run(() => port.Receive(Encoding.ASCII.GetBytes("ok\r\nready"))).Wait();
			Thread.Sleep(250);
			Assert.Empty(grid.Lines);
			using (Ui.Host(term))
			{
				PumpUntil(() => grid.Lines.Length == 2);
				Assert.Equal(new[] { "ok", "ready" }, grid.Lines);

				// 'a' is typed while the port is closed and is not written. Only 'b', typed after
				// Open, is.
				Ui.Call(grid, "OnKeyPress", new KeyPressEventArgs('a'));
				port.Open();
				Ui.Call(grid, "OnKeyPress", new KeyPressEventArgs('b'));
				Assert.Equal(new[] { (byte)'b' }, port.Written);

				// After the port is swapped, bytes from the old port should no longer reach the
				// grid.
				term.SerialPort = new MemorySerialPort();
				port.Receive((byte)'z');
				Thread.Sleep(250);
				Application.DoEvents();
				Assert.Equal("ready", grid.Lines.Last());
			}
		}
	}
}

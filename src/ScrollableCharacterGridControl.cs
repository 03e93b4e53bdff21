using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SharedControls
{
	/// <summary>
	/// Holds a CharacterGridControl with a vertical and a horizontal scroll bar. The bars follow the
	/// grid's content, and moving them scrolls the grid.
	/// </summary>
	public class ScrollableCharacterGridControl : UserControl
	{
		private readonly CharacterGridControl characterGrid;
		private readonly VScrollBar vScrollMain;
		private readonly HScrollBar hScrollMain;
		private bool suspendEvents;

		public ScrollableCharacterGridControl()
		{
			characterGrid = new CharacterGridControl { Dock = DockStyle.Fill };
			vScrollMain = new VScrollBar { Dock = DockStyle.Right, TabStop = false };
			hScrollMain = new HScrollBar { Dock = DockStyle.Bottom, TabStop = false };
			// Added last, the right bar docks first and takes the whole height.
			Controls.Add(characterGrid);
			Controls.Add(hScrollMain);
			Controls.Add(vScrollMain);
			Size = new Size(400, 200);

			characterGrid.DataChanged += CharacterGrid_DataChanged;
			characterGrid.SizeChanged += (sender, e) => UpdateScrollBarsFromGrid();
			characterGrid.MouseWheel += CharacterGrid_MouseWheel;
			characterGrid.MouseDown += (sender, e) => characterGrid.Focus();
			vScrollMain.ValueChanged += ScrollBar_ValueChanged;
			hScrollMain.ValueChanged += ScrollBar_ValueChanged;
			UpdateScrollBarsFromGrid();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CharacterGridControl CharacterGrid
		{
			get { return characterGrid; }
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			characterGrid.Focus();
		}

		private void CharacterGrid_DataChanged(object sender, EventArgs e)
		{
			// Output that moves the cursor below the visible rows scrolls down to keep it in view.
			int visibleRows = characterGrid.ControlSizeInCells.Height;
			if (characterGrid.CursorLocation.Y >= characterGrid.TopRow + visibleRows)
			{
				characterGrid.TopRow = characterGrid.CursorLocation.Y - visibleRows + 1;
			}
			UpdateScrollBarsFromGrid();
		}

		private void UpdateScrollBarsFromGrid()
		{
			// Setting Value raises ValueChanged; the flag keeps it from being copied back meanwhile.
			suspendEvents = true;
			Size visible = characterGrid.ControlSizeInCells;
			characterGrid.TopRow = SyncScrollBar(vScrollMain, characterGrid.TotalHeightInCells, visible.Height, characterGrid.TopRow);
			characterGrid.LeftColumn = SyncScrollBar(hScrollMain, characterGrid.TotalWidthInCells, visible.Width, characterGrid.LeftColumn);
			suspendEvents = false;
		}

		/// <summary>
		/// Sets a bar's range to the content and returns the position clamped into it: 0 when all
		/// of the content fits, at most total - visible otherwise.
		/// </summary>
		private static int SyncScrollBar(ScrollBar bar, int total, int visible, int position)
		{
			if (total <= visible)
			{
				bar.Enabled = false;
				return 0;
			}
			bar.Enabled = true;
			position = Math.Max(0, Math.Min(position, total - visible));
			// The largest Value a bar allows is Maximum - LargeChange + 1, that is total - visible.
			bar.Maximum = total - 1;
			bar.LargeChange = Math.Max(visible, 1);
			bar.Value = position;
			return position;
		}

		private void ScrollBar_ValueChanged(object sender, EventArgs e)
		{
			if (suspendEvents)
				return;
			characterGrid.TopRow = vScrollMain.Enabled ? vScrollMain.Value : 0;
			characterGrid.LeftColumn = hScrollMain.Enabled ? hScrollMain.Value : 0;
		}

		private void CharacterGrid_MouseWheel(object sender, MouseEventArgs e)
		{
			// Each wheel notch moves one row; a negative delta scrolls down.
			if (!vScrollMain.Enabled)
				return;
			int value = vScrollMain.Value + (e.Delta < 0 ? 1 : -1);
			int maxValue = vScrollMain.Maximum - vScrollMain.LargeChange + 1;
			vScrollMain.Value = Math.Max(0, Math.Min(value, maxValue));
		}
	}
}

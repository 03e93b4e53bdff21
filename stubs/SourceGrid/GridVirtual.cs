// Stand-in for the third-party SourceGrid library (not served by the package registry): a virtual
// grid with the members DataListGrid calls. It has no stored cells: each paint asks GetCell for a
// cell and the cell's value model for its text. Fixed rows stay on top while the others scroll;
// a click selects a whole row; dragging a fixed row's column border resizes that column.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid.Cells;

namespace SourceGrid
{
	public enum GridSelectionMode
	{
		Cell,
		Row,
		Column
	}

	[Flags]
	public enum AutoSizeMode
	{
		None = 0,
		EnableAutoSize = 1,
		EnableStretch = 2
	}

	public struct Position
	{
		public Position(int row, int column) : this()
		{
			Row = row;
			Column = column;
		}

		public int Row { get; private set; }
		public int Column { get; private set; }
	}

	public struct CellContext
	{
		public CellContext(GridVirtual grid, Position position) : this()
		{
			Grid = grid;
			Position = position;
		}

		public GridVirtual Grid { get; private set; }
		public Position Position { get; private set; }
	}

	public abstract class ColumnsBase
	{
		protected ColumnsBase(GridVirtual grid)
		{
			Grid = grid;
		}

		public GridVirtual Grid { get; private set; }
		public abstract int Count { get; }
		public abstract int GetWidth(int column);
		public abstract void SetWidth(int column, int width);
		public abstract AutoSizeMode GetAutoSizeMode(int column);

		/// <summary>Tells the grid that the columns changed, so it lays out and repaints.</summary>
		public void ColumnsChanged()
		{
			Grid.OnLayoutChanged();
		}
	}

	public abstract class RowsBase
	{
		protected RowsBase(GridVirtual grid)
		{
			Grid = grid;
		}

		public GridVirtual Grid { get; private set; }
		public abstract int Count { get; }
		public abstract int GetHeight(int row);
		public abstract AutoSizeMode GetAutoSizeMode(int row);

		/// <summary>Tells the grid that the rows changed, so it lays out and repaints.</summary>
		public void RowsChanged()
		{
			Grid.OnLayoutChanged();
		}
	}

	/// <summary>Rows that all have the same height.</summary>
	public abstract class RowsSimpleBase : RowsBase
	{
		protected RowsSimpleBase(GridVirtual grid) : base(grid)
		{
			RowHeight = 20;
		}

		public int RowHeight { get; set; }

		public override int GetHeight(int row)
		{
			return RowHeight;
		}
	}

	/// <summary>
	/// This stub has only a vertical scroll bar, so columns wider than the control are cut off,
	/// unlike SourceGrid, which also scrolls horizontally.
	/// </summary>
	public abstract class GridVirtual : Control
	{
		private const int BorderGrip = 3;
		private const int MinimumColumnWidth = 8;
		private readonly VScrollBar vScroll;
		private int selectedRow = -1;
		private int resizingColumn = -1;

		protected GridVirtual()
		{
			DoubleBuffered = true;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			BackColor = SystemColors.Window;
			Columns = CreateColumnsObject();
			Rows = CreateRowsObject();
			vScroll = new VScrollBar { Dock = DockStyle.Right, Enabled = false };
			vScroll.ValueChanged += (sender, e) => Invalidate();
			Controls.Add(vScroll);
		}

		public ColumnsBase Columns { get; private set; }
		public RowsBase Rows { get; private set; }
		public int FixedRows { get; set; }
		public GridSelectionMode SelectionMode { get; set; }

		protected abstract ColumnsBase CreateColumnsObject();
		protected abstract RowsBase CreateRowsObject();
		public abstract ICellVirtual GetCell(int row, int col);

		internal void OnLayoutChanged()
		{
			if (selectedRow >= Rows.Count)
				selectedRow = -1;
			UpdateScrollBar();
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateScrollBar();
		}

		private int FixedCount
		{
			get { return Math.Min(FixedRows, Rows.Count); }
		}

		private int TopScrollRow
		{
			get { return FixedCount + (vScroll.Enabled ? vScroll.Value : 0); }
		}

		private void UpdateScrollBar()
		{
			int fixedHeight = 0;
			for (int row = 0; row < FixedCount; row++)
				fixedHeight += Rows.GetHeight(row);
			int scrollable = Rows.Count - FixedCount;
			int visible = 0;
			for (int y = fixedHeight, row = FixedCount; row < Rows.Count && y + Rows.GetHeight(row) <= ClientSize.Height; row++)
			{
				y += Rows.GetHeight(row);
				visible++;
			}
			if (scrollable <= visible)
			{
				vScroll.Enabled = false;
				vScroll.Value = 0;
				return;
			}
			vScroll.Enabled = true;
			vScroll.Maximum = scrollable - 1;
			vScroll.LargeChange = Math.Max(visible, 1);
			vScroll.Value = Math.Min(vScroll.Value, scrollable - vScroll.LargeChange);
		}

		/// <summary>The rows in the order they are shown: the fixed rows, then the rest from the scroll position on.</summary>
		private IEnumerable<int> DisplayedRows()
		{
			for (int row = 0; row < FixedCount; row++)
				yield return row;
			for (int row = TopScrollRow; row < Rows.Count; row++)
				yield return row;
		}

		/// <summary>The row at a client y, or -1 below the last row.</summary>
		private int RowAt(int y)
		{
			int top = 0;
			foreach (int row in DisplayedRows())
			{
				top += Rows.GetHeight(row);
				if (y < top)
					return row;
			}
			return -1;
		}

		/// <summary>The column whose right border is at a client x, or -1.</summary>
		private int ColumnBorderAt(int x)
		{
			int right = 0;
			for (int col = 0; col < Columns.Count; col++)
			{
				right += Columns.GetWidth(col);
				if (Math.Abs(x - right) <= BorderGrip)
					return col;
			}
			return -1;
		}

		private int ColumnLeft(int column)
		{
			int left = 0;
			for (int col = 0; col < column; col++)
				left += Columns.GetWidth(col);
			return left;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			int row = RowAt(e.Y);
			if (row >= 0 && row < FixedCount)
			{
				resizingColumn = ColumnBorderAt(e.X);
			}
			else if (row >= 0 && SelectionMode == GridSelectionMode.Row)
			{
				selectedRow = row;
				Invalidate();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (resizingColumn >= 0)
			{
				Columns.SetWidth(resizingColumn, Math.Max(MinimumColumnWidth, e.X - ColumnLeft(resizingColumn)));
				Invalidate();
				return;
			}
			int row = RowAt(e.Y);
			Cursor = row >= 0 && row < FixedCount && ColumnBorderAt(e.X) >= 0 ? Cursors.VSplit : Cursors.Default;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			resizingColumn = -1;
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (!vScroll.Enabled)
				return;
			int value = vScroll.Value + (e.Delta < 0 ? 1 : -1);
			vScroll.Value = Math.Max(0, Math.Min(value, vScroll.Maximum - vScroll.LargeChange + 1));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			int y = 0;
			foreach (int row in DisplayedRows())
			{
				if (y >= ClientSize.Height)
					break;
				int height = Rows.GetHeight(row);
				int x = 0;
				for (int col = 0; col < Columns.Count; col++)
				{
					int width = Columns.GetWidth(col);
					PaintCell(g, row, col, new Rectangle(x, y, width, height));
					x += width;
				}
				y += height;
			}
		}

		private void PaintCell(Graphics g, int row, int col, Rectangle rect)
		{
			ICellVirtual cell = GetCell(row, col);
			bool header = cell is SourceGrid.Cells.Virtual.ColumnHeader;
			bool selected = row == selectedRow;
			Color back = header ? SystemColors.Control : selected ? SystemColors.Highlight : BackColor;
			Color fore = selected && !header ? SystemColors.HighlightText : ForeColor;
			using (var brush = new SolidBrush(back))
				g.FillRectangle(brush, rect);
			using (var pen = new Pen(SystemColors.ControlDark))
				g.DrawRectangle(pen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
			object value = cell == null || cell.Model.ValueModel == null ? null
				: cell.Model.ValueModel.GetValue(new CellContext(this, new Position(row, col)));
			TextRenderer.DrawText(g, Convert.ToString(value), Font, Rectangle.Inflate(rect, -2, 0), fore,
				TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
		}
	}
}

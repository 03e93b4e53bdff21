/*
 * Tests DataListGrid's rows, header, painting, scrolling, column resizing and row selection. Item
 * records each request for cell text as "title:column", so a test can tell which rows the grid
 * asked for during painting. Text reads a cell's value through SourceGrid's value model, and Paint
 * draws the grid into a bitmap to trigger those requests.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SourceGrid;
using Xunit;

namespace SharedControls.Tests
{
	public class DataListGridTests
	{
		/// <summary>
		/// Returns "name/column" for each cell and logs every request in Asked.
		/// </summary>
		class Item : IDataListGridItem
		{
			public readonly List<string> Asked = new List<string>();
			public string Name;

			public string GetItemText(string gridTitle, int columnIndex)
			{
				Asked.Add(gridTitle + ":" + columnIndex);
				return Name + "/" + columnIndex;
			}
		}

		static string Text(DataListGrid<Item> grid, int row, int col)
		{
			return (string)grid.GetCell(row, col).Model.ValueModel.GetValue(new CellContext(grid, new Position(row, col)));
		}

		static void Paint(Control grid)
		{
			using (var bmp = new Bitmap(grid.Width, grid.Height))
				grid.DrawToBitmap(bmp, new Rectangle(Point.Empty, grid.Size));
		}

		static List<Item> Items(int count)
		{
			return Enumerable.Range(0, count).Select(i => new Item { Name = "item" + i }).ToList();
		}

		static DataListGridInfo TwoColumns()
		{
			return new DataListGridInfo("ports", new DataListGridColumn("Port", 100), new DataListGridColumn("State", 80));
		}

		[Fact]
		public void ShowsHeaderAndItemRowsOnceInfoAndListAreSet()
		{
			var grid = new DataListGrid<Item> { Size = new Size(300, 200) };
			grid.Info = TwoColumns();
			// Info alone gives no rows; once a list is set there is one header row plus one per
			// item, three items making four rows.
			Assert.Equal(0, grid.Rows.Count);
			var items = Items(3);
			grid.List = items;
			Assert.Equal(4, grid.Rows.Count);
			Assert.Equal(2, grid.Columns.Count);
			Assert.Equal("Port", Text(grid, 0, 0));
			Assert.Equal("State", Text(grid, 0, 1));
			Assert.Equal("item2/1", Text(grid, 3, 1));
			// Clearing the log first means only the requests made by this paint are counted, one
			// for each of the two columns.
			items[2].Asked.Clear();
			Paint(grid);
			Assert.Equal(new[] { "ports:0", "ports:1" }, items[2].Asked);

			// Setting a shorter list or new Info rebuilds the grid to match.
			grid.List = Items(1);
			Assert.Equal(2, grid.Rows.Count);
			grid.Info = new DataListGridInfo("ports", new DataListGridColumn("Only", 50));
			Assert.Equal(1, grid.Columns.Count);
			Assert.Equal("Only", Text(grid, 0, 0));
		}

		[Fact]
		public void ScrollsRowsThatDoNotFit()
		{
			var grid = new DataListGrid<Item> { Size = new Size(300, 200), Info = TwoColumns() };
			var items = Items(100);
			grid.List = items;
			Paint(grid);
			// Only rows in view are asked for text, so the last of 100 items is not asked before
			// scrolling.
			Assert.Empty(items[99].Asked);
			// A hundred wheel notches downward reach the end of the list, where item 99 is asked
			// and item 50, by then off screen, is not.
			for (int i = 0; i < 100; i++)
				Ui.Call(grid, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
			Paint(grid);
			Assert.NotEmpty(items[99].Asked);
			Assert.Empty(items[50].Asked);
		}

		[Fact]
		public void DraggingAHeaderBorderResizesTheColumn()
		{
			var info = TwoColumns();
			var grid = new DataListGrid<Item> { Size = new Size(300, 200), Info = info, List = Items(2) };
			// x 101 is just right of the first column's 100-pixel border; dragging it to 150
			// widens that column to 150 and leaves the second column at 80.
			Ui.Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 101, 5, 0));
			Ui.Call(grid, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 150, 5, 0));
			Ui.Call(grid, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 150, 5, 0));
			Assert.Equal(150, info.Columns[0].Width);
			Assert.Equal(80, info.Columns[1].Width);
		}

		[Fact]
		public void AClickSelectsTheWholeRow()
		{
			var grid = new DataListGrid<Item> { Size = new Size(300, 200), Info = TwoColumns(), List = Items(3) };
			// With rows 20 pixels tall, y = 45 falls on the second item's row; the highlight is
			// expected across both columns, up to 178 within the 180-pixel total, and not on the
			// row below.
			Ui.Click(grid, 150, 20 * 2 + 5);
			using (var bmp = new Bitmap(grid.Width, grid.Height))
			{
				grid.DrawToBitmap(bmp, new Rectangle(Point.Empty, grid.Size));
				Assert.Equal(SystemColors.Highlight.ToArgb(), bmp.GetPixel(3, 20 * 2 + 2).ToArgb());
				Assert.Equal(SystemColors.Highlight.ToArgb(), bmp.GetPixel(178, 20 * 2 + 2).ToArgb());
				Assert.NotEqual(SystemColors.Highlight.ToArgb(), bmp.GetPixel(3, 20 * 3 + 2).ToArgb());
			}
		}
	}
}

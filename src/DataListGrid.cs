/*
 * Shows an IList<T> as a read-only SourceGrid virtual grid whose layout comes from a
 * DataListGridInfo. No cell objects are stored: the rows and columns objects report counts from
 * Info and List, and GetCell hands out one shared header cell for row 0 and one shared value cell
 * for every other row. The value models of those cells pull their text from the grid on demand.
 * Both Info and List must be set before anything shows, since the counts stay zero while either is
 * null.
 */
using System;
using System.Collections.Generic;
using SourceGrid;
using SourceGrid.Cells.Models;
using SourceGrid.Cells.Virtual;
using SourceGrid.Cells;

namespace SharedControls
{
    /// <summary>
    /// Name and width of one grid column; Width is written back by DataListColumns.SetWidth when
    /// the user resizes, so it keeps the current width.
    /// </summary>
    public class DataListGridColumn
    {
        public string Name { get; set; }
        public int Width { get; set; }

        public DataListGridColumn(string name, int width)
        {
            Name = name;
            Width = width;
        }
    }

    /// <summary>
    /// Grid layout: the title passed to each item's GetItemText and the columns, whose list order
    /// gives the grid column index.
    /// </summary>
    public class DataListGridInfo
    {
        public string GridTitle { get; private set; }
        public List<DataListGridColumn> Columns { get; private set; }

        /// <summary>
        /// The params array is copied into a new list; passing no columns gives an empty list and
        /// so a grid with no columns.
        /// </summary>
        public DataListGridInfo(string gridTitle, params DataListGridColumn[] columns)
        {
            GridTitle = gridTitle;

            Columns = new List<DataListGridColumn>();
            Columns.AddRange(columns);
        }
    }

    /// <summary>
    /// Row 0 is the header and row r shows List[r - 1]; T supplies the text of each value cell.
    /// </summary>
    public class DataListGrid<T> : GridVirtual where T : IDataListGridItem
    {
        private class DataListHeaderCell : SourceGrid.Cells.Virtual.ColumnHeader
        {
            public DataListGrid<T> Grid { get; private set; }

            public DataListHeaderCell(DataListGrid<T> grid)
            {
                Grid = grid;
                // The value model reads each header's text from Info by column position, so one
                // instance serves all columns.
                this.Model.AddModel(new DataListHeaderCellModel());
                this.AutomaticSortEnabled = false;
            }

            private class DataListHeaderCellModel : IValueModel
            {
                #region IValueModel Membri di

                public object GetValue(CellContext cellContext)
                {
                    DataListGrid<T> grid = (DataListGrid<T>)cellContext.Grid;
                    return grid.Info.Columns[cellContext.Position.Column].Name;
                }

                public void SetValue(CellContext cellContext, object p_Value)
                {
                    throw new NotSupportedException();
                }

                #endregion
            }
        }

        private class DataListValueCell : CellVirtual
        {
            public DataListGrid<T> Grid { get; private set; }

            public DataListValueCell(DataListGrid<T> grid)
            {
                Grid = grid;
                this.Model.AddModel(new DataListValueCellModel());
            }

            private class DataListValueCellModel : IValueModel
            {
                #region IValueModel Membri di

                public object GetValue(CellContext cellContext)
                {
                    DataListGrid<T> grid = (DataListGrid<T>)cellContext.Grid;
                    Position pos = cellContext.Position;
                    
                    // Row 0 is the header, so grid row 1 maps to item 0; the grid title and the
                    // column index go to the item, which decides the text.
                    return grid.List[pos.Row - 1].GetItemText(grid.info.GridTitle, pos.Column);
                }

                public void SetValue(CellContext cellContext, object p_Value)
                {
                    throw new NotSupportedException();
                }

                #endregion
            }
        }

        private class DataListColumns : ColumnsBase
        {
            public DataListColumns(DataListGrid<T> grid)
                : base(grid)
            {
            }

            #region ColumnsBase Membri di

            public override int Count
            {
                get
                {
                    DataListGrid<T> grid = (DataListGrid<T>)Grid;
                    // No columns until both Info and List are set, matching the row count below.
                    if (grid.Info == null || grid.List == null)
                        return 0;
                    return grid.Info.Columns.Count;
                }
            }

            public override AutoSizeMode GetAutoSizeMode(int column)
            {
                return AutoSizeMode.EnableAutoSize | AutoSizeMode.EnableStretch;
            }

            public override int GetWidth(int column)
            {
                DataListGrid<T> grid = (DataListGrid<T>)Grid;
                return grid.Info.Columns[column].Width;
            }

            public override void SetWidth(int column, int width)
            {
                DataListGrid<T> grid = (DataListGrid<T>)Grid;
                // The new width is stored in the shared column object, so it persists in Info, and
                // the grid is repainted.
                grid.Info.Columns[column].Width = width;
                grid.Invalidate();
            }

            #endregion
        }

        private class DataListRows : RowsSimpleBase
        {
            public DataListRows(DataListGrid<T> grid)
                : base(grid)
            {
            }

            #region RowsSimpleBase Membri di

            public override int Count
            {
                get
                {
                    DataListGrid<T> grid = (DataListGrid<T>)Grid;
                    if (grid.Info == null || grid.List == null)
                        return 0;
                    // One header row plus one row per item: an empty list still shows the header
                    // row, and three items give four rows.
                    return 1 + grid.List.Count;
                }
            }

            public override AutoSizeMode GetAutoSizeMode(int row)
            {
                return AutoSizeMode.EnableAutoSize | AutoSizeMode.EnableStretch;
            }

            #endregion
        }

        private DataListGridInfo info;
        private System.Collections.Generic.IList<T> lst;
        private DataListHeaderCell headerCell;
        private DataListValueCell valueCell;

        public DataListGridInfo Info
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
                // Assigning Info makes the grid recount columns; editing the existing column list
                // does not pass through this setter.
                Columns.ColumnsChanged();
            }
        }

        public System.Collections.Generic.IList<T> List
        {
            get
            {
                return lst;
            }
            set
            {
                lst = value;
                // Assigning List makes the grid recount rows; adding or removing items in the same
                // list object does not pass through this setter.
                Rows.RowsChanged();
            }
        }

        public DataListGrid()
        {
            // The header row stays fixed while scrolling, and clicks select whole rows.
            FixedRows = 1;
            SelectionMode = GridSelectionMode.Row;

            headerCell = new DataListHeaderCell(this);
            valueCell = new DataListValueCell(this);
        }

        protected override ColumnsBase CreateColumnsObject()
        {
            return new DataListColumns(this);
        }

        protected override RowsBase CreateRowsObject()
        {
            return new DataListRows(this);
        }

        public override ICellVirtual GetCell(int row, int col)
        {
            // Row 0 gets the header cell and every other row the value cell; the cell's model
            // reads the position from its CellContext.
            return (row == 0) ? (ICellVirtual)headerCell : (ICellVirtual)valueCell;
        }
    }
}

/*
 * A WinForms user control that shows a list of text lines as a grid of fixed-size monospace cells,
 * with a cursor, a selection range and a scroll offset given by topRow and leftColumn. Editing
 * methods change the lines at the cursor and raise DataChanged, while most property setters
 * request a repaint through InvalidateIfNotBlocked, which BlockScreenUpdates suppresses. OnPaint
 * walks the visible cells and picks colors from the selection and the cursor; a 500 ms timer
 * toggles the cursor's blink state and repaints only the cursor cell. Mouse events are converted
 * to cell coordinates and re-raised as the GridMouse events. The cell size is measured once from
 * the fixed font in the constructor, and SetBoundsCore trims the control's size to whole cells.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace SharedControls
{
    [DefaultEvent("DataChanged")]
    public class CharacterGridControl : UserControl
    {
        private static readonly Color DefaultCursorBGColor = Color.DarkGray;
        private static readonly Color DefaultCursorFGColor = Color.White;
        private static readonly Color DefaultSelectionBGColor = Color.DarkBlue;
        private static readonly Color DefaultSelectionFGColor = Color.White;

        /// <summary>
        /// Pixel size of one character cell; layout, hit testing and painting all divide or
        /// multiply by it.
        /// </summary>
        private Size cellSize = Size.Empty;

        private Color cursorBGColor = DefaultCursorBGColor;

        private Color cursorFGColor = DefaultCursorFGColor;

        private Color selectionBGColor = DefaultSelectionBGColor;

        private Color selectionFGColor = DefaultSelectionFGColor;

        private System.ComponentModel.IContainer components;

        private Timer blinkTimer;
        /// <summary>
        /// The grid text, one string per row; rows may have different lengths.
        /// </summary>
        private List<string> lines = new List<string>();

        /// <summary>
        /// Cursor cell, X as column and Y as row index into lines.
        /// </summary>
        private Point cursor = Point.Empty;

        /// <summary>
        /// Selection bounds, compared in row-then-column order; the initial (-1,-1) pair covers
        /// only that single off-grid point, so no real cell is selected.
        /// </summary>
        private Point selectionStart = new Point(-1, -1);

        private Point selectionEnd = new Point(-1, -1);
        /// <summary>
        /// Last cell reported by GridMouseMove, used to report only changes of cell.
        /// </summary>
        private Point lastMouseOver = new Point(-1, -1);

        private Point savedCursor = Point.Empty;

        private bool cursorVisible = true;

        /// <summary>
        /// Scroll offset: the first row shown at the top of the control.
        /// </summary>
        private int topRow;

        /// <summary>
        /// Scroll offset: the first column shown at the left of the control.
        /// </summary>
        private int leftColumn;

        /// <summary>
        /// Toggled by the blink timer; when false the cursor cell gets no cursor background.
        /// </summary>
        private bool cursorBlinkOn;

        /// <summary>
        /// When true, repaint requests from setters and the blink timer are dropped.
        /// </summary>
        private bool blockUpdates;

        public CharacterGridControl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;

            // The font must be set before GetCellSize, which measures with it; the Font override
            // ignores later assignments, so this font and cellSize stay in step.
            base.Font = GetTerminalFont();
            cellSize = GetCellSize();

            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            blinkTimer = new System.Windows.Forms.Timer(components);

            SuspendLayout();

            blinkTimer.Enabled = true;
            blinkTimer.Interval = 500;
            blinkTimer.Tick += new System.EventHandler(blinkTimer_Tick);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(64, 64, 64);
            Cursor = Cursors.IBeam;
            ForeColor = Color.White;
            Name = "CharacterGridControl";

            ResumeLayout(false);

            MouseMove += CharacterGridControl_MouseMove;
            MouseDown += CharacterGridControl_MouseDown;
            MouseUp += CharacterGridControl_MouseUp;
        }

        [Description("Background color of the cursor cell.")]
        [Category("Appearance")]
        public Color CursorBackColor
        {
            get { return cursorBGColor; }
            set
            {
                cursorBGColor = value;
                InvalidateIfNotBlocked();
            }
        }

        [Category("Appearance")]
        [Description("Foreground color of the cursor cell.")]
        public Color CursorForeColor
        {
            get { return cursorFGColor; }
            set
            {
                cursorFGColor = value;
                InvalidateIfNotBlocked();
            }
        }

        [Description("Background color of the selected cells.")]
        [Category("Appearance")]
        public Color SelectionBackColor
        {
            get { return selectionBGColor; }
            set
            {
                selectionBGColor = value;
                InvalidateIfNotBlocked();
            }
        }

        [Category("Appearance")]
        [Description("Foreground color of the selected cells.")]
        public Color SelectionForeColor
        {
            get { return selectionFGColor; }
            set
            {
                selectionFGColor = value;
                InvalidateIfNotBlocked();
            }
        }

        [Description("The actual character grid data as an array of lines.")]
        [Category("Data")]
        public String[] Lines
        {
            // ToArray returns a new array, so changing the returned array does not change the
            // grid.
            get { return lines.ToArray(); }
            set
            {
                // The array is copied into a new list; the cursor and selection are kept as they
                // are even if they now point past the text.
                lines = new List<string>(value);
                InvalidateIfNotBlocked();
                OnDataChanged(EventArgs.Empty);
            }
        }

        [DefaultValue("0")]
        [Category("Data")]
        [Description("Pointer to the top row currently displayed.")]
        public int TopRow
        {
            get { return topRow; }
            set
            {
                // Any value is stored as is; painting and hit testing simply start from this row.
                topRow = value;
                InvalidateIfNotBlocked();
            }
        }

        [DefaultValue("0")]
        [Category("Data")]
        [Description("Pointer to the left column currently displayed.")]
        public int LeftColumn
        {
            get { return leftColumn; }
            set
            {
                leftColumn = value;
                InvalidateIfNotBlocked();
            }
        }

        [Description("Location of the cursor character.")]
        [Category("Data")]
        public Point CursorLocation
        {
            get { return cursor; }
            set
            {
                cursor = value;
                InvalidateIfNotBlocked();
            }
        }

        [Category("Data")]
        [Description("Location of the start of the selection.")]
        public Point SelectionStart
        {
            get { return selectionStart; }
            set
            {
                selectionStart = value;
                InvalidateIfNotBlocked();
            }
        }

        [Category("Data")]
        [Description("Location of the end of the selection.")]
        public Point SelectionEnd
        {
            get { return selectionEnd; }
            set
            {
                selectionEnd = value;
                InvalidateIfNotBlocked();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get { return base.Font; }
            // Assignments are ignored so the font always matches the measured cellSize.
            set { }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Size CellSize
        {
            get { return cellSize; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Size ControlSizeInCells
        {
            // Integer division counts only whole cells, e.g. a 130-pixel width with 7-pixel cells
            // gives 18 columns.
            get { return new Size(Width / cellSize.Width, Height / cellSize.Height); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int TotalWidthInCells
        {
            get
            {
                // Starts at cursor.X + 1 so a cursor past every line still counts towards the
                // width.
                int max = cursor.X + 1;
                foreach (string line in lines)
                {
                    if (line.Length > max)
                    {
                        max = line.Length;
                    }
                }

                return max;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int TotalHeightInCells
        {
            // The cursor may sit one row below the last line, so it can add a row to the height.
            get { return Math.Max(cursor.Y + 1, lines.Count); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool CursorVisible
        {
            get { return cursorVisible; }
            set
            {
                cursorVisible = value;
                InvalidateIfNotBlocked();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool CursorIsValid
        {
            get
            {
                // Valid positions are any column from 0 to the line's length on an existing row,
                // or column 0 on the row just after the last line; with lines ["ab"], (2,0) and
                // (0,1) are valid, (3,0) and (1,1) are not.
                if ((cursor.Y < 0) || (cursor.X < 0))
                {
                    return false;
                }

                if ((cursor.X == 0) && (cursor.Y == lines.Count))
                {
                    return true;
                }
                
                if (cursor.Y >= lines.Count)
                {
                    return false;
                }

                if (cursor.X > lines[cursor.Y].Length)
                {
                    return false;
                }

                return true;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool BlockScreenUpdates
        {
            get { return blockUpdates; }
            // Unlike the other setters this does not repaint, so turning updates back on does not
            // by itself redraw what was skipped.
            set { blockUpdates = value; }
        }

        [Category("Data")]
        [Description("Called whenever the internal data changes.")]
        public event EventHandler DataChanged;

        [Description("Called whenever the grid is clicked.")]
        [Category("Action")]
        public event EventHandler<GridMouseEventArgs> GridMouseDown;

        [Category("Action")]
        [Description("Called whenever the grid is unclicked.")]
        public event EventHandler<GridMouseEventArgs> GridMouseUp;

        [Category("Action")]
        [Description("Called whenever the mouse moves from one grid cell to another.")]
        public event EventHandler<GridMouseEventArgs> GridMouseMove;

        /// <summary>
        /// Empties the grid and homes the cursor; selection, scroll offsets and the saved cursor
        /// are left as they were.
        /// </summary>
        public void ClearAll()
        {
            lines.Clear();
            cursor = new Point(0, 0);
            OnDataChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Inserts at the cursor, shifting text right, and moves the cursor past the insert; a
        /// newline moves it to column 0 of the next row. DataChanged is raised even when the cursor
        /// is invalid and nothing changed.
        /// </summary>
        public void InsertChar(char ch)
        {
            if (CursorIsValid)
            {
                // The cursor is on the row after the last line, so a new line is appended;
                // afterwards a newline leaves the cursor again on the row after the last line.
                if (cursor.Y == lines.Count)
                {
                    if (ch == '\n')
                    {
                        lines.Add(String.Empty);
                        cursor = new Point(0, cursor.Y + 1);
                    }
                    else
                    {
                        lines.Add(ch.ToString());
                        OffsetCursor(1, 0);
                    }
                }
                else if (cursor.X == lines[cursor.Y].Length)
                {
                    if (ch == '\n')
                    {
                        lines.Insert(cursor.Y + 1, String.Empty);
                        cursor = new Point(0, cursor.Y + 1);
                    }
                    else
                    {
                        lines[cursor.Y] += ch;
                        OffsetCursor(1, 0);
                    }
                }
                // we're backing into the text
                else if (ch == '\n')
                {
                    // Splits the line at the cursor, e.g. "hello" with X = 2 becomes "he" and
                    // "llo", and the cursor moves to (0, Y + 1).
                    string s1 = lines[cursor.Y].Substring(0, cursor.X);
                    string s2 = lines[cursor.Y].Substring(cursor.X);
                    lines[cursor.Y] = s1;
                    lines.Insert(cursor.Y + 1, s2);
                    cursor = new Point(0, cursor.Y + 1);
                }
                else
                {
                    lines[cursor.Y] = lines[cursor.Y].Substring(0, cursor.X) +
                                      ch + lines[cursor.Y].Substring(cursor.X);
                    OffsetCursor(1, 0);
                }
            }

            OnDataChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Replaces the character under the cursor rather than shifting text; for ordinary
        /// characters the cursor is not moved, and a newline moves it to the start of the next row.
        /// DataChanged is raised only when the cursor is valid.
        /// </summary>
        public void OverwriteChar(char ch)
        {
            if (CursorIsValid)
            {
                if (cursor.Y == lines.Count)
                {
                    if (ch == '\n')
                    {
                        lines.Add(String.Empty);
                        cursor = new Point(0, cursor.Y + 1);
                    }
                    else
                    {
                        lines.Add(ch.ToString());
                    }
                }
                else if (cursor.X == lines[cursor.Y].Length)
                {
                    if (ch == '\n')
                    {
                        // At the end of a line a newline only moves the cursor; no line is added.
                        cursor = new Point(0, cursor.Y + 1);
                    }
                    else
                    {
                        lines[cursor.Y] += ch;
                    }
                }
                else
                {
                    // we're backing into the text
                    if (ch == '\n')
                    {
                        // A newline inside the text cuts the line at the cursor before moving
                        // down.
                        ClearLineFromCursor();
                        cursor = new Point(0, cursor.Y + 1);
                    }
                    else
                    {
                        // Replaces one character, e.g. "hello" with X = 1 and 'a' gives "hallo".
                        lines[cursor.Y] = lines[cursor.Y].Substring(0, cursor.X) +
                                          ch + lines[cursor.Y].Substring(cursor.X + 1);
                    }
                }

                OnDataChanged(EventArgs.Empty);
            }
        }

        public void DoBackspace()
        {
            // Column 0 is excluded, so a backspace never joins a line to the one above.
            if (CursorIsValid && (cursor.X > 0))
            {
                string s = lines[cursor.Y];
                // The character before the cursor goes: removed at the line's end, else blanked.
                if (cursor.X >= s.Length)
                {
                    lines[cursor.Y] = s.Substring(0, s.Length - 1);
                }
                else
                {
                    // Inside the text the character is replaced by a space so later columns keep
                    // their positions, e.g. "abc" with X = 1 becomes " bc".
                    lines[cursor.Y] = s.Substring(0, cursor.X - 1) + " " +
                                                                 s.Substring(cursor.X);
                }

                // Offset changes the cursor field in place because it is a field; calling it on
                // the CursorLocation property would only change a copy.
                cursor.Offset(-1, 0);
                OnDataChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Moves the cursor by a relative amount without any range check; CursorIsValid decides
        /// later edits.
        /// </summary>
        public void OffsetCursor(int x, int y)
        {
            cursor.Offset(x, y);
            InvalidateIfNotBlocked();
        }

        public void ClearFromCursor()
        {
            if (CursorIsValid && (cursor.Y < lines.Count))
            {
                lines.RemoveRange(cursor.Y + 1, lines.Count - cursor.Y - 1);
                ClearLineFromCursor();
            }
        }

        public void ClearToCursor()
        {
            if (CursorIsValid)
            {
                // Rows above the cursor become empty strings rather than spaces; since the cursor
                // is valid, all these rows exist.
                for (int n = 0; n < cursor.Y; ++n)
                {
                    lines[n] = String.Empty;
                }

                ClearLineToCursor();
                // On the row after the last line there is no line to clear, but the rows above were.
                if (cursor.Y == lines.Count)
                {
                    OnDataChanged(EventArgs.Empty);
                }
            }
        }

        public void ClearLineFromCursor()
        {
            if (CursorIsValid && (cursor.Y < lines.Count))
            {
                // Truncates the cursor line at the cursor column, e.g. "hello" with X = 2 keeps
                // "he".
                int index = Math.Max(cursor.X, 0);
                lines[cursor.Y] = lines[cursor.Y].Substring(0, index);
                OnDataChanged(EventArgs.Empty);
            }
        }

        public void ClearLineToCursor()
        {
            if (CursorIsValid && (cursor.Y < lines.Count))
            {
                // A valid cursor past the text is at the line's end, so the line becomes X spaces
                // and keeps its length.
                if (lines[cursor.Y].Length <= cursor.X)
                {
                    lines[cursor.Y] = new String(' ', cursor.X);
                }
                else
                {
                    char[] chars = lines[cursor.Y].ToCharArray();
                    // The loop is inclusive, so the character under the cursor is blanked too,
                    // e.g. "hello" with X = 1 becomes "  llo".
                    for (int n = 0; n <= cursor.X; ++n)
                    {
                        chars[n] = ' ';
                    }

                    lines[cursor.Y] = new String(chars);
                }

                OnDataChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds the selected text cell by cell in row order and puts it on the clipboard; an
        /// empty result leaves the clipboard untouched.
        /// </summary>
        public void CopySelectedText()
        {
            StringBuilder buffer = new StringBuilder();

            for (int y = 0; y < lines.Count; ++y)
            {
                string line = lines[y];
                for (int x = 0; x < line.Length; ++x)
                {
                    if (IsCellInSelection(new Point(x, y)))
                    {
                        buffer.Append(line[x]);
                    }
                }

                // A line break is added when the line's last cell and the next row's first cell
                // are both selected; an empty line is tested at column -1, so its break is kept
                // only when the selection began on an earlier row.
                if (IsCellInSelection(new Point(line.Length - 1, y)) &&
                    IsCellInSelection(new Point(0, y + 1)))
                {
                    buffer.Append(Environment.NewLine);
                }
            }

            if (buffer.Length > 0)
            {
                Clipboard.SetText(buffer.ToString());
            }
        }

        /// <summary>
        /// One saved slot only; a second save overwrites the first.
        /// </summary>
        public void SaveCursorPosition()
        {
            savedCursor = cursor;
        }

        public void LoadCursorPosition()
        {
            cursor = savedCursor;
            InvalidateIfNotBlocked();
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Round the width and height to a character cell size to
            // ensure the control fits within whole character cells
            Size newSize = RoundToCellSize(new Size(width, height));
            base.SetBoundsCore(x, y, newSize.Width, newSize.Height, specified);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // make some brushes for our colors
            Brush foreBrush = new SolidBrush(ForeColor);
            Brush curForeBrush = new SolidBrush(cursorFGColor);
            Brush curBackBrush = new SolidBrush(cursorBGColor);
            Brush selForeBrush = new SolidBrush(SelectionForeColor);
            Brush selBackBrush = new SolidBrush(SelectionBackColor);

            // clear the whole area in background color
            e.Graphics.Clear(BackColor);

            // draw each cell of the control that is visible
            Size visibleCells = ControlSizeInCells;
            // Only rows and columns inside the control are visited, starting at the scroll
            // offsets; cells with no text still get a selection or cursor background.
            for (int y = topRow; y < topRow + visibleCells.Height; ++y)
            {
                for (int x = leftColumn; x < leftColumn + visibleCells.Width; ++x)
                {
                    Point p = new Point(x, y);

                    // what rectangle are we drawing onto
                    Rectangle rect = GetCellRect(p);

                    // figure out what colors to draw this character with
                    Brush back = null;
                    Brush fore = foreBrush;
                    char? ch = GetCharAt(x, y);
                    if (IsCellInSelection(p))
                    {
                        back = selBackBrush;
                        fore = selForeBrush;
                    }
                    // The cursor color wins over the selection for the foreground; while the blink
                    // is off the cell keeps the selection background or none.
                    if (cursorVisible && p.Equals(CursorLocation))
                    {
                        if (cursorBlinkOn)
                        {
                            back = curBackBrush;
                        }

                        fore = curForeBrush;
                    }

                    // draw the background
                    if (back != null)
                    {
                        e.Graphics.FillRectangle(back, rect);
                    }

                    // draw the character
                    if ((ch != null) && (fore != null))
                    {
                        e.Graphics.DrawString(ch.ToString(), Font, fore, rect.X, rect.Y);
                    }
                }
            }

            foreBrush.Dispose();
            curForeBrush.Dispose();
            curBackBrush.Dispose();
            selForeBrush.Dispose();
            selBackBrush.Dispose();
            base.OnPaint(e);
        }

        private void InvalidateIfNotBlocked()
        {
            if (!blockUpdates)
            {
                Invalidate();
            }
        }

        private void InvalidateIfNotBlocked(Rectangle rect)
        {
            if (!blockUpdates)
            {
                Invalidate(rect);
            }
        }

        private char? GetCharAt(int x, int y)
        {
            // Returns null for any cell outside the text, so painting draws no character there.
            if ((y < 0) || (y >= lines.Count))
            {
                return null;
            }

            string line = lines[y];
            return ((x < 0) || (x >= line.Length)) ? (char?)null : line[x];
        }

        private Rectangle GetCellRect(Point point)
        {
            // Positions are relative to the scroll offsets, so cells left of or above the view get
            // negative coordinates.
            return new Rectangle((point.X - leftColumn) * cellSize.Width,
                                 (point.Y - topRow) * cellSize.Height,
                                 cellSize.Width, cellSize.Height);
        }

        private bool IsCellInSelection(Point point)
        {
            // Inclusive range in row-then-column order, like a text selection; if start comes
            // after end no cell is selected.
            return
                (ComparePoints(selectionStart, point) <= 0) &&
                (ComparePoints(selectionEnd, point) >= 0);
        }

        private Size RoundToCellSize(Size size)
        {
            // The remainders are subtracted so both sizes become whole multiples of the cell size.
            int width = size.Width % cellSize.Width;
            int height = size.Height % cellSize.Height;

            return new Size(size.Width - width, size.Height - height);
        }

        private Font GetTerminalFont()
        {
            return new Font(FontFamily.GenericMonospace, 8.0f, FontStyle.Regular);
        }

        private Size GetCellSize()
        {
            using (Graphics g = CreateGraphics())
            {
                // The width of 25 characters is divided by 25 so the fixed extra space that
                // MeasureString includes is spread over many cells; the result is rounded up so
                // every glyph fits.
                string measuringString = new string('W', 25);
                SizeF size = g.MeasureString(measuringString, Font);
                size = new SizeF(size.Width / 25, size.Height);
                return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
            }
        }

        private Point GetCellLocationForPoint(Point point)
        {
            // A point inside the first visible cell maps to the cell at
            // leftColumn, topRow
            int x = (point.X / cellSize.Width) + leftColumn;
            int y = (point.Y / cellSize.Height) + topRow;
            return new Point(x, y);
        }

        private void CharacterGridControl_MouseDown(object sender, MouseEventArgs e)
        {
            Point p = GetCellLocationForPoint(e.Location);
            OnGridMouseDown(new GridMouseEventArgs { X = p.X, Y = p.Y });
        }

        private void CharacterGridControl_MouseUp(object sender, MouseEventArgs e)
        {
            Point p = GetCellLocationForPoint(e.Location);
            OnGridMouseUp(new GridMouseEventArgs { X = p.X, Y = p.Y });
        }

        private void CharacterGridControl_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = GetCellLocationForPoint(e.Location);
            // Raises GridMouseMove only when the mouse enters a different cell, not on every pixel
            // of movement.
            if (!p.Equals(lastMouseOver))
            {
                OnGridMouseMove(new GridMouseEventArgs { X = p.X, Y = p.Y });
                lastMouseOver = p;
            }
        }
        protected void OnDataChanged(EventArgs e)
        {
            // The null check skips raising when nothing is subscribed; the same pattern is used by
            // the three mouse raisers below.
            if (DataChanged != null) DataChanged(this, e);
        }

        protected void OnGridMouseDown(GridMouseEventArgs e)
        {
            if (GridMouseDown != null) GridMouseDown(this, e);
        }

        protected void OnGridMouseUp(GridMouseEventArgs e)
        {
            if (GridMouseUp != null) GridMouseUp(this, e);
        }

        protected void OnGridMouseMove(GridMouseEventArgs e)
        {
            if (GridMouseMove != null) GridMouseMove(this, e);
        }

        private void blinkTimer_Tick(object sender, EventArgs e)
        {
            // With the 500 ms interval one full on-off cycle takes a second; the blink state
            // toggles even when the cursor is hidden.
            cursorBlinkOn = !cursorBlinkOn;
            // Only the cursor cell is repainted, not the whole control.
            InvalidateIfNotBlocked(GetCellRect(CursorLocation));
        }

        /// <summary>
        /// Carries a grid cell position, already including the scroll offsets, for the GridMouse
        /// events.
        /// </summary>
        public class GridMouseEventArgs : EventArgs
        {
            public int X { get; set; }

            public int Y { get; set; }

            public Point Location { get { return new Point(X, Y); } }
        }

        /// <summary>
        /// Orders points as in text: by row first, then by column, e.g. (5,1) comes before (0,2).
        /// </summary>
        private static int ComparePoints(Point a, Point b)
        {
            int cmp;

            cmp = a.Y.CompareTo(b.Y);
            if (cmp != 0)
            {
                return cmp;
            }

            return a.X.CompareTo(b.X);
        }
    }
}

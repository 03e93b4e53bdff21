/*
 * A Windows Forms user control that draws a scrollable list of log entries entirely by hand, where
 * each entry is a header row that can expand to show its body lines beneath it. Entries are
 * wrapped in ListItem records that hold each entry's collapsed and selected flags. AddEntry and
 * RemoveEntry run on the UI thread, change the list, ask for the last page via _topPixel and
 * recompute the scroll range. _topPixel is the shared vertical offset: UpdateScrollBarFromInternal
 * clamps it and pushes it into the scroll bar, and user scrolling pulls it back through
 * UpdateInternalFromScrollBar. Painting and hit testing walk the same per-item heights, so hover,
 * selection, collapse toggles and context menu actions all map to list indices.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Text;

namespace SharedControls {
    public partial class CollapsableLog : UserControl {
        public CollapsableLog() {
            InitializeComponent();

            // don't let the system handle drawing of anything
            SetStyle(ControlStyles.UserPaint |
                       ControlStyles.AllPaintingInWmPaint |
                       ControlStyles.DoubleBuffer, true);
            // Wheel scrolling is wired here rather than with the other handlers in
            // InitializeComponent.
            MouseWheel += MessageLogControl_MouseWheel;

            // With no items yet, this disables the scroll bar and sets _topPixel to 0.
            UpdateScrollBarFromInternal();
        }

        #region Private fields

        /// <summary>
        /// These margins match the 2-pixel Padding and leave room for the sunken border drawn in
        /// OnPaint.
        /// </summary>
        private const int TOP_Y_MARGIN = 2, BOTTOM_Y_MARGIN = 2;
        private const int LEFT_X_MARGIN = 2, RIGHT_X_MARGIN = 2;

        /// <summary>
        /// Holds items in display order, oldest at index 0; _hoverItem and _shiftSelPoint are
        /// indices into this list and must be adjusted whenever items are removed.
        /// </summary>
        private readonly List<ListItem> _items = new List<ListItem>();
        /// <summary>
        /// Set while UpdateScrollBarFromInternal writes the scroll bar, so VScrollMain_ValueChanged
        /// does not feed that value back into _topPixel.
        /// </summary>
        private bool _suspendEvents;
        /// <summary>
        /// Pixels of content scrolled above the visible area; int.MaxValue is used as a request for
        /// the last page and is clamped by UpdateScrollBarFromInternal.
        /// </summary>
        private int _topPixel;
        private int _hoverItem = -1;
        /// <summary>
        /// Anchor index for Shift-click range selection; -1 means no anchor.
        /// </summary>
        private int _shiftSelPoint = -1;
        /// <summary>
        /// The form whose Leave event is subscribed, kept so the handler can be removed when the
        /// control moves to another form.
        /// </summary>
        private Form _oldParent;
        private int _bufCap;
        private int _itemHeight = 16;
        private Font _headerFont = new Font(FontFamily.GenericSansSerif, 8);
        private Font _bodyFont = new Font(FontFamily.GenericMonospace, 8);
        private Color _selectedBgColor = Color.FromArgb(228, 228, 228);
        private Color _selectedBorderColor = Color.SlateGray;
        private CollapsableLogMenuItemGetter _extraMenuItemGetter;
        /// <summary>
        /// Nesting count from BeginUpdate/EndUpdate; repaints happen only while it is zero or
        /// below.
        /// </summary>
        private int _suspendUpdatesCount = 0;

        #endregion

        #region Public properties

        [DefaultValue("0")]
        [Category("Behavior")]
        [Description("How many entries the log can hold. 0 for unlimited.")]
        public int BufferCapacity {
            get { return _bufCap; }
            // Negative values are ignored and the previous capacity is kept.
            set {
                if (value >= 0)
                    _bufCap = value;
            }
        }
        [DefaultValue("16")]
        [Category("Behavior")]
        [Description("The height in pixels of each item.")]
        public int ItemHeight {
            get { return _itemHeight; }
            set {
                // For example, at 20 pixels an expanded entry with 3 body lines takes 80 pixels.
                _itemHeight = value;
                _vScrollMain.LargeChange = _itemHeight;
                _vScrollMain.SmallChange = _itemHeight;
                // The content height follows the item height, so the scroll range is recomputed.
                ConditionallyInvalidateWithScrollbar();
            }
        }
        [Category("Appearance")]
        [Description("The font to use for the header line.")]
        public Font HeaderFont {
            get { return _headerFont; }
            // Fonts and colours do not change row heights, so only a repaint is needed and the
            // scroll range stays as it is.
            set {
                _headerFont = value;
                ConditionallyInvalidate();
            }
        }
        [Category("Appearance")]
        [Description("The font to use for the body lines.")]
        public Font BodyFont {
            get { return _bodyFont; }
            set {
                _bodyFont = value;
                ConditionallyInvalidate();
            }
        }
        [Category("Appearance")]
        [Description("The color to use for the selected cell backgrounds.")]
        public Color SelectedBackgroundColor {
            get { return _selectedBgColor; }
            set {
                _selectedBgColor = value;
                ConditionallyInvalidate();
            }
        }
        [Category("Appearance")]
        [Description("The color to use for the selected cell borders.")]
        public Color SelectedBorderColor {
            get { return _selectedBorderColor; }
            set {
                _selectedBorderColor = value;
                ConditionallyInvalidate();
            }
        }
        /// <summary>
        /// The getter is called each time the context menu opens; its items are appended after a
        /// separator, and a null result adds nothing.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CollapsableLogMenuItemGetter ExtraMenuItemGetter {
            get { return _extraMenuItemGetter; }
            set { _extraMenuItemGetter = value; }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// FindAll and ConvertAll build new lists, so the caller receives a snapshot in display
        /// order, not a live view.
        /// </summary>
        public IEnumerable<ICollapsableLogEntry> GetSelectedEntries() {
            return _items.FindAll(pList => pList.Selected).ConvertAll(pItem => pItem.Entry);
        }
        public IEnumerable<ICollapsableLogEntry> GetAllEntries() {
            return _items.ConvertAll(pItem => pItem.Entry);
        }
        public void AddEntry(ICollapsableLogEntry entry) { 
            if (InvokeRequired) {
                Invoke(new Action<ICollapsableLogEntry>(AddEntry), entry);
                return;
            }
            // 0 means unlimited. Otherwise the oldest entries are dropped until there is room for
            // one more. For example, capacity 3 holding 3 drops one, then the add brings it back
            // to 3.
            // The shift anchor moves down with the items, and is lost with its own item.
            if (BufferCapacity > 0)
                while (_items.Count >= BufferCapacity) {
                    _items.RemoveAt(0);
                    if (_shiftSelPoint >= 0)
                        _shiftSelPoint--;
                }
            // New entries always start collapsed, showing only the header row.
            ListItem item = new ListItem(entry, true);
            _items.Add(item);
            // UpdateScrollBarFromInternal clamps this to the last page, so the view follows each
            // new entry.
            _topPixel = int.MaxValue;
            ConditionallyInvalidateWithScrollbar();
        }
        public void RemoveEntry(ICollapsableLogEntry entry) { 
            if (InvokeRequired) {
                Invoke(new Action<ICollapsableLogEntry>(RemoveEntry), entry);
                return;
            }
            // Removes every item holding this exact instance; distinct entries that compare equal
            // are kept. Decrementing i rechecks the index that the next item has moved into.
            for (int i = 0; i < _items.Count; i++) {
                if (ReferenceEquals(_items[i].Entry, entry)) {
                    _items.RemoveAt(i);
                    --i;
                }
            }
            // Keeps the anchor within range; an empty list leaves it at -1.
            if (_shiftSelPoint >= _items.Count)
                _shiftSelPoint = _items.Count - 1;
            _topPixel = int.MaxValue;
            ConditionallyInvalidateWithScrollbar();
        }
        /// <summary>
        /// Calls must be paired. While suspended, the scroll range is still recomputed on changes;
        /// only repaints are deferred.
        /// </summary>
        public void BeginUpdate() {
            _suspendUpdatesCount++;
        }
        public void EndUpdate() {
            // The repaint happens only once the outermost EndUpdate brings the count back to zero.
            _suspendUpdatesCount--;
            ConditionallyInvalidate();
        }

        #endregion

        #region Invalidating methods

        private void ConditionallyInvalidate() {
            if (_suspendUpdatesCount <= 0)
                Invalidate(false);
        }
        private void ConditionallyInvalidateWithScrollbar() {
            // The scroll range is recomputed even while updates are suspended, so _topPixel stays
            // valid for the deferred repaint.
            UpdateScrollBarFromInternal();
            if (_suspendUpdatesCount <= 0)
                Invalidate(false);
        }

        #endregion

        #region Control drawing

        /// <summary>
        /// Draws the border, fills the list area, then walks items from the top, adding up their
        /// heights, skipping those wholly above the view and stopping once drawing passes the
        /// bottom. For example, with _topPixel 40 and collapsed items of height 16, the first item
        /// spans -38 to -22 and the second -22 to -6, so both are skipped, and the third, at -6 to
        /// 10, is drawn partly visible.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            // full background first
            ControlPaint.DrawBorder3D(e.Graphics, new Rectangle(0, 0, Width, Height), Border3DStyle.Sunken, Border3DSide.All);
            using (Brush bgBrush = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(bgBrush, LEFT_X_MARGIN, TOP_Y_MARGIN, (Width - LEFT_X_MARGIN - RIGHT_X_MARGIN - _vScrollMain.Width), Height - TOP_Y_MARGIN - BOTTOM_Y_MARGIN);
            // The clip excludes the border and the scroll bar, so item fills and text cannot draw
            // over them.
            e.Graphics.SetClip(new Rectangle(LEFT_X_MARGIN, TOP_Y_MARGIN, Width - _vScrollMain.Width - LEFT_X_MARGIN - RIGHT_X_MARGIN, Height - TOP_Y_MARGIN - BOTTOM_Y_MARGIN));

            // fellow drawing variables below
            int x = (int) e.Graphics.ClipBounds.X, y = (int) e.Graphics.ClipBounds.Y - _topPixel;

            for (int i = 0; i < _items.Count; i++) {
                ListItem item = _items[i];
                RectangleF rect = new RectangleF(x, y, e.Graphics.ClipBounds.Width, ItemHeight);
                // An item's height is one header row plus one row per body line when expanded.
                if (!item.Collapsed)
                    rect.Height += ItemHeight * item.Entry.BodyLines.Count;

                if (rect.Bottom < e.Graphics.ClipBounds.Y) {
                    y += (int) rect.Height;
                    continue;
                }

                // the text part is simple
                Font headerFont = HeaderFont;
                string headerText = item.Entry.Header;
                SizeF headerTextSz = e.Graphics.MeasureString(headerText, headerFont);
                RectangleF headerTextRect = rect;
                // A 14-pixel indent clears the plus/minus box, which spans 2 to 10 pixels from the
                // item's left edge.
                headerTextRect.X += 14; // eyeball
                // Centres the header text in the first row; for example, a row height of 16 and a
                // text height of 12 give an offset of 2.
                headerTextRect.Y = rect.Y + (ItemHeight - headerTextSz.Height) / 2;
                headerTextRect.Height = headerTextSz.Height;

                // Once an item starts below the visible area, no later item can be visible.
                if (rect.Top > e.Graphics.ClipBounds.Bottom)
                    return;

                // The brushes and pens come from the entry's own colours and are disposed at the
                // end of each iteration.
                Brush textBrush = new SolidBrush(item.Entry.TextColor);
                Pen textPen = new Pen(textBrush);
                Brush hoverTextBrush = new SolidBrush(item.Entry.HoverTextColor);
                Brush normalBrush = new SolidBrush(item.Entry.BackgroundColor);
                Brush hoverBrush = new SolidBrush(item.Entry.HoverBackgroundColor);
                Pen hoverPen = new Pen(item.Entry.HoverBorderColor);
                Brush selectedBrush = new SolidBrush(item.Entry.SelectedBackgroundColor);
                Pen selectedPen = new Pen(item.Entry.SelectedBorderColor) { DashStyle = DashStyle.Dot };

                // The hover fill takes precedence over the selected fill; the selection outline
                // below is still drawn over either one.
                if (i == _hoverItem) {
                    e.Graphics.FillRectangle(hoverBrush, rect);
                    e.Graphics.DrawRectangle(hoverPen, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                } else if (item.Selected) {
                    e.Graphics.FillRectangle(selectedBrush, rect);
                } else {
                    e.Graphics.FillRectangle(normalBrush, rect);
                }
                if (item.Selected) {
                    // Adjacent selected items share one dotted outline: the line between them is
                    // left out. For example, with items 3 to 5 selected, only item 3 gets a top
                    // edge and only item 5 gets a bottom edge.
                    bool tweakStart = i > 0 && _items[i - 1].Selected;
                    bool tweakEnd = i < _items.Count - 1 && _items[i + 1].Selected;
                    if (!tweakStart)
                        e.Graphics.DrawLine(selectedPen, rect.X, rect.Y, rect.Right - 1, rect.Y);
                    e.Graphics.DrawLine(selectedPen, rect.X, rect.Y, rect.X, rect.Bottom - 1);
                    e.Graphics.DrawLine(selectedPen, rect.Right - 1, rect.Y, rect.Right - 1, rect.Bottom - 1);
                    if (!tweakEnd)
                        e.Graphics.DrawLine(selectedPen, rect.X, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                }

                if (item.Collapsed) {
                    DrawPlusButton(e.Graphics, textPen, (int) rect.X, (int) rect.Y);
                } else {
                    DrawMinusButton(e.Graphics, textPen, (int) rect.X, (int) rect.Y);
                    // Expanded headers are drawn in italics; this font is created per item and
                    // disposed after its body lines are drawn.
                    headerFont = new Font(headerFont, FontStyle.Italic);
                }

                e.Graphics.DrawString(headerText, headerFont, textBrush, headerTextRect);

                // y advances one row here and one row per body line below, so the next item starts
                // at this item's bottom edge.
                y += ItemHeight;

                if (!item.Collapsed) {
                    // Body lines are indented 8 pixels and drawn at the top of each row, without
                    // vertical centring.
                    int bodyLineX = (int) rect.X + 8;
                    foreach (string bodyText in item.Entry.BodyLines) {
                        e.Graphics.DrawString(bodyText,
                                              BodyFont, textBrush,
                                              bodyLineX, y);

                        y += ItemHeight;
                    }
                    headerFont.Dispose();
                }

                textBrush.Dispose(); textPen.Dispose(); hoverTextBrush.Dispose(); normalBrush.Dispose();
                hoverBrush.Dispose(); hoverPen.Dispose(); selectedBrush.Dispose(); selectedPen.Dispose();

                if (y > e.Graphics.ClipBounds.Bottom)
                    return;
            }
        }

        /// <summary>
        /// Draws an 8-by-8 box at offset (2,3) with a horizontal and a vertical bar. At the item's
        /// left edge of 2 this covers client x 4 to 12, the same zone MouseDown treats as the
        /// toggle button.
        /// </summary>
        private static void DrawPlusButton(Graphics pGraphics, Pen pPen, int pX, int pY) {
            pGraphics.DrawRectangle(pPen, pX + 2, pY + 3, 8, 8);
            pGraphics.DrawLine(pPen, pX + 4, pY + 7, pX + 8, pY + 7);
            pGraphics.DrawLine(pPen, pX + 6, pY + 5, pX + 6, pY + 9);
        }
        /// <summary>
        /// Draws the same box as DrawPlusButton with only the horizontal bar.
        /// </summary>
        private static void DrawMinusButton(Graphics pGraphics, Pen pPen, int pX, int pY) {
            pGraphics.DrawRectangle(pPen, pX + 2, pY + 3, 8, 8);
            pGraphics.DrawLine(pPen, pX + 4, pY + 7, pX + 8, pY + 7);
        }
        #endregion

        #region Scrollbar sync
        private void UpdateInternalFromScrollBar() {
            // A disabled scroll bar means all content fits, so the offset is 0.
            if (_vScrollMain.Enabled) {
                _topPixel = _vScrollMain.Value;
            } else {
                _topPixel = 0;
            }
        }
        /// <summary>
        /// Sums the same per-item heights that OnPaint uses. If the content fits, the bar is
        /// disabled and the offset reset. Otherwise _topPixel is limited to virtualHeight -
        /// realHeight + 1, which is the largest value the bar can reach with Maximum =
        /// virtualHeight and LargeChange = realHeight. For example, 20 collapsed rows of 16 give
        /// 320 pixels; with realHeight 246 the largest offset is 75.
        /// </summary>
        private void UpdateScrollBarFromInternal() {
            _suspendEvents = true;
            int virtualHeight = 0;
            foreach (ListItem item in _items) {
                virtualHeight += ItemHeight;
                if (!item.Collapsed)
                    virtualHeight += ItemHeight * item.Entry.BodyLines.Count;
            }
            int realHeight = Height - TOP_Y_MARGIN - BOTTOM_Y_MARGIN;
            if (virtualHeight <= realHeight) {
                _topPixel = 0;
                _vScrollMain.Enabled = false;
                _vScrollMain.Maximum = 100;
                _vScrollMain.LargeChange = 10;
            } else {
                _vScrollMain.Enabled = true;
                if (_topPixel > virtualHeight - realHeight + 1)
                    _topPixel = virtualHeight - realHeight + 1;

                // Maximum is set before Value, and _topPixel has already been clamped, so the
                // assigned Value stays within the bar's range.
                _vScrollMain.Maximum = virtualHeight;
                _vScrollMain.Value = _topPixel;
                // A control shorter than its margins would give a negative page size, so it is
                // floored at 0.
                _vScrollMain.LargeChange = realHeight < 0 ? 0 : realHeight;
            }
            _suspendEvents = false;
        }
        #endregion

        #region Event listeners

        /// <summary>
        /// Uses the current cursor position converted to client coordinates, for events such as
        /// DoubleClick that carry no coordinates.
        /// </summary>
        private int GetItemForCursor() {
            return GetItemForCursor(PointToClient(Cursor.Position));
        }
        /// <summary>
        /// Returns the index of the item under the point, or -1 when the point is outside the list
        /// area or below the last item. It walks item heights from TOP_Y_MARGIN - _topPixel, just
        /// as painting does.
        /// </summary>
        private int GetItemForCursor(Point pCursorPoint) {
            Point pt = pCursorPoint;
            if (pt.X < TOP_Y_MARGIN || pt.X > Width - _vScrollMain.Width - LEFT_X_MARGIN - RIGHT_X_MARGIN)
                return -1;
            if (pt.Y < TOP_Y_MARGIN || pt.Y > Height - TOP_Y_MARGIN - BOTTOM_Y_MARGIN)
                return -1;

            int cy = TOP_Y_MARGIN - _topPixel;

            for (int i = 0; i < _items.Count; i++) {
                var item = _items[i];
                int beforeY = cy;
                cy += ItemHeight;
                if (!item.Collapsed)
                    cy += ItemHeight * item.Entry.BodyLines.Count;
                int afterY = cy;

                if (pt.Y >= beforeY && pt.Y < afterY)
                    return i;
            }

            return -1;
        }
        private void VScrollMain_ValueChanged(object pSender, EventArgs e) {
            // Changes written by UpdateScrollBarFromInternal are skipped; only user scrolling
            // updates _topPixel here.
            if (_suspendEvents)
                return;

            UpdateInternalFromScrollBar();
            ConditionallyInvalidate();
        }
        private void MessageLogControl_Resize(object pSender, EventArgs e) {
            // A new height changes the visible height, and with it the scroll range and the offset
            // clamp.
            ConditionallyInvalidateWithScrollbar();
        }
        private void MessageLogControl_MouseLeave(object pSender, EventArgs e) {
            int oldHover = _hoverItem;
            _hoverItem = -1;
            // Repaints only when the hover index actually changes.
            if (oldHover != _hoverItem)
                ConditionallyInvalidate();
        }
        private void MessageLogControl_MouseMove(object pSender, MouseEventArgs e) {
            int oldHover = _hoverItem;
            _hoverItem = GetItemForCursor(new Point(e.X, e.Y));
            // Avoids a repaint on every mouse move within the same item.
            if (oldHover != _hoverItem)
                ConditionallyInvalidate();
        }
        private void MessageLogControl_MouseDown(object pSender, MouseEventArgs e) {
            // Any button other than left, including the middle button, takes the right-click path.
            bool rightDowned = e.Button != MouseButtons.Left;

            int item = GetItemForCursor(new Point(e.X, e.Y));
            if (item < 0)
                return;
            if (e.X < LEFT_X_MARGIN + 2)
                return;
            // The zone from 4 to 12 pixels matches the drawn plus/minus box; a press there toggles
            // the item with any button and leaves the selection unchanged.
            if (e.X < LEFT_X_MARGIN + 10) { // on the collapse/expand button
                // toggle collapsed state and redraw
                ListItem listItem = _items[item];
                listItem.Collapsed = !listItem.Collapsed;
                ConditionallyInvalidateWithScrollbar();
                return;
            }

            // Right-clicking an unselected item makes it the only selection so the menu acts on
            // it; right-clicking a selected item keeps the current selection.
            if (rightDowned) { // so we can do the menu stuff appropriately
                ListItem listItem = _items[item];
                if (!listItem.Selected) {
                    for (int i = 0; i < _items.Count; i++)
                        _items[i].Selected = i == item;
                    ConditionallyInvalidate();
                    return;
                }
            } else {

                bool retainSel = (ModifierKeys & Keys.Shift) == Keys.Shift;
                bool toggleSel = (ModifierKeys & Keys.Control) == Keys.Control;

                // With Shift and an anchor, the range between anchor and item replaces the whole
                // selection; with Ctrl also held, the anchor moves to the clicked item. With Shift
                // but no anchor, the click changes nothing.
                if (retainSel) {
                    if (_shiftSelPoint >= 0) {
                        // select all between _shiftSelPoint and item
                        int min = Math.Min(_shiftSelPoint, item);
                        int max = Math.Max(_shiftSelPoint, item);
                        for (int i = 0; i < _items.Count; i++)
                            _items[i].Selected = (i >= min && i <= max);
                        if (toggleSel)
                            _shiftSelPoint = item;

                        ConditionallyInvalidate();
                        return;
                    }
                } else {
                    // A Ctrl-click flips only this item and makes it the new anchor.
                    if (toggleSel) {
                        _shiftSelPoint = item;
                        ListItem listItem = _items[item];
                        listItem.Selected = !listItem.Selected;
                        ConditionallyInvalidate();
                    } else {
                        // A plain click selects only this item and makes it the anchor.
                        _shiftSelPoint = item;
                        for (int i = 0; i < _items.Count; i++)
                            _items[i].Selected = i == item;
                        ConditionallyInvalidate();
                    }
                }
            }
        }
        private void MessageLogControl_DoubleClick(object pSender, EventArgs e) {
            // Presses in the button zone are already handled by MouseDown, which toggles on each
            // press, so the double-click leaves them alone.
            if (PointToClient(Cursor.Position).X < LEFT_X_MARGIN + 10)
                return;
            int item = GetItemForCursor();
            if (item >= 0) {
                ListItem listItem = _items[item];
                listItem.Collapsed = !listItem.Collapsed;
                ConditionallyInvalidateWithScrollbar();
            }
        }
        private void MessageLogControl_MouseWheel(object pSender, MouseEventArgs e) {
            // Each wheel event scrolls by one row, whatever the size of Delta.
            int delta = e.Delta < 0 ? ItemHeight : -ItemHeight;
            int value = _vScrollMain.Value + delta;
            if (value < 0)
                value = 0;
            // This is the largest Value a user can reach on the scroll bar; clamping to it keeps
            // the wheel consistent with dragging the bar.
            int maxValue = _vScrollMain.Maximum - _vScrollMain.LargeChange + 1;
            if (value > maxValue)
                value = maxValue;

            // Setting Value raises ValueChanged, which updates _topPixel and repaints; a disabled
            // bar resets _topPixel to 0.
            _vScrollMain.Value = value;
        }
        private void MessageLogControl_ParentChanged(object pSender, EventArgs e) {
            // Moves the Leave subscription from the previous form to the current one; ParentForm
            // is null when the control is not on a form.
            if (_oldParent != null)
                _oldParent.Leave -= OldParent_MouseLeave;
            if (ParentForm != null)
                ParentForm.Leave += OldParent_MouseLeave;

            _oldParent = ParentForm;
        }
        private void OldParent_MouseLeave(object pSender, EventArgs e) {
            // Leaving the form is treated like the mouse leaving the control, so the hover
            // highlight is cleared.
            MessageLogControl_MouseLeave(pSender, e);
        }

        #region ContextMenu ClickListeners

        /// <summary>
        /// The scroll range is recomputed after each item changes, because each change alters the
        /// content height.
        /// </summary>
        private void _cxtMnuCollapse_Click(object sender, EventArgs e) {
            foreach (var pListItem in _items) {
                if (pListItem.Selected && !pListItem.Collapsed) {
                    pListItem.Collapsed = true;

                    ConditionallyInvalidateWithScrollbar();
                }
            }
        }

        private void _cxtMnuExpand_Click(object sender, EventArgs e) {
            foreach (var pListItem in _items) {
                if (pListItem.Selected && pListItem.Collapsed) {
                    pListItem.Collapsed = false;

                    ConditionallyInvalidateWithScrollbar();
                }
            }
        }

        /// <summary>
        /// Each selected entry is copied as its header, then its body lines indented by two spaces,
        /// then a blank line. The true argument keeps the text on the clipboard after the
        /// application exits.
        /// </summary>
        private void _cxtMnuCopy_Click(object sender, EventArgs e) {
            StringBuilder toCopy = new StringBuilder();
            foreach (var pListItem in _items) {
                if (pListItem.Selected) {
                    toCopy.Append(pListItem.Entry.Header + Environment.NewLine);
                    foreach (string s in pListItem.Entry.BodyLines) {
                        toCopy.Append("  " + s + Environment.NewLine);
                    }
                    toCopy.Append(Environment.NewLine);
                }
            }
            try {
                Clipboard.SetDataObject(toCopy.ToString(), true);
            } catch (System.Runtime.InteropServices.ExternalException) {
                MessageBox.Show("Error: Could not complete copy operation!");
            }
        }

        private void _cxtMnuDelete_Click(object sender, EventArgs e) {
            // Decrementing i after RemoveAt rechecks the index that the following item has moved
            // into.
            for (int i = 0; i < _items.Count; i++) {
                if (_items[i].Selected) {
                    _items.RemoveAt(i);
                    --i;
                }
            }
            // Only the upper bound is clamped; an anchor that was before removed items stays at
            // its old index.
            if (_shiftSelPoint >= _items.Count)
                _shiftSelPoint = _items.Count - 1;

            ConditionallyInvalidateWithScrollbar();
        }

        private void _cxtMnuSelNone_Click(object sender, EventArgs e) {
            foreach (ListItem item in _items)
                item.Selected = false;
            ConditionallyInvalidate();
        }

        private void _cxtMnuSelAll_Click(object sender, EventArgs e) {
            foreach (ListItem item in _items)
                item.Selected = true;
            ConditionallyInvalidate();
        }

        private void _cxtMnuMain_Opening(object sender, CancelEventArgs e) {
            // Removes any separator and extra items added when the menu last opened, back to
            // Select All, so repeated openings do not pile up items and the getter's current
            // result is shown.
            while (_cxtMnuMain.Items[_cxtMnuMain.Items.Count - 1] != _cxtMnuSelAll)
                _cxtMnuMain.Items.RemoveAt(_cxtMnuMain.Items.Count - 1);
            IEnumerable<ToolStripMenuItem> extraItems = _extraMenuItemGetter == null ? null : _extraMenuItemGetter();
            if (extraItems != null) { 
                _cxtMnuMain.Items.Add(new ToolStripSeparator());
                foreach (var item in extraItems)
                    _cxtMnuMain.Items.Add(item);
            }
        }

        #endregion

        #endregion

        #region Internal classes

        /// <summary>
        /// View state for each entry, kept beside it so the entry object itself is never changed by
        /// collapsing or selecting.
        /// </summary>
        private class ListItem {
            public ICollapsableLogEntry Entry;

            public bool Collapsed;
            public bool Selected;

            public ListItem(ICollapsableLogEntry entry, bool collapsed) {
                Entry = entry;
                Collapsed = collapsed;
            }
        }
        #endregion
    }
}

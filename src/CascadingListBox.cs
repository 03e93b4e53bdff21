/*
 * Shows a tree of items as a vertical stack of up to ten list boxes, each with a gradient header
 * label. Picking an item in one box fills the next box with that item's children and hides every
 * box below it. User clicks go through ListBox_SelectedIndexChanged to RefreshForListBoxChanged
 * and then raise SelectionChanged. Code-driven changes through SelectedLeafItem or Repopulate set
 * the shared suspendEvents flag first, so the SelectedIndexChanged events they cause inside the
 * boxes do not cascade again. Callers edit the Items tree and then call Repopulate to show it. The
 * boxes hold the Item objects themselves, so items are matched by reference.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

namespace SharedControls
{
    [DefaultEvent("SelectionChanged")]
    public class CascadingListBox : UserControl
    {
        /// <summary>
        /// A list of sibling items whose Header is the text shown on the label above the box that
        /// lists them; both constructors start it as "[unknown]".
        /// </summary>
        public class ItemList : List<Item>
        {
            public string Header { get; set; }

            public ItemList()
            {
                Header = "[unknown]";
            }

            public ItemList(IEnumerable<Item> list)
                : base(list)
            {
                Header = "[unknown]";
            }
        }

        /// <summary>
        /// A tree node: Text and Image are drawn in a row, Tag is left to the caller, and a
        /// non-empty Children list makes selecting this item open a further box.
        /// </summary>
        public class Item
        {
            ItemList children;

            public Item Parent { get; set; }

            public string Text { get; set; }

            public Image Image { get; set; }

            public object Tag { get; set; }

            public ItemList Children { get { return children; } }

            public Item(string text, Image image, object tag, params Item[] children)
            {
                Text = text;
                Image = image;
                Tag = tag;
                // The params array is copied into a new ItemList, so later changes to the array do
                // not reach the item; Children returns this list itself, which callers may edit
                // before calling Repopulate.
                this.children = new ItemList(children);
            }

            public Item(string text, object tag, params Item[] children)
                : this(text, null, tag, children)
            {
            }

            public Item(string text, params Item[] children)
                : this(text, null, null, children)
            {
            }

            public override string ToString()
            {
                return Text;
            }
        }

        /// <summary>
        /// Depth limit of the cascade: tree levels below the tenth are never shown or selected.
        /// </summary>
        private const int MaxNumListBoxes = 10;
        private const int LabelHeight = 16;

        /// <summary>
        /// Root level, shown in the first box; nothing changes on screen until Repopulate is
        /// called.
        /// </summary>
        private ItemList items;

        private List<CustomListBox> listBoxes;
        private List<CustomLabel> labels;

        /// <summary>
        /// While true, ListBox_SelectedIndexChanged ignores events, so code that fills or selects
        /// boxes does not start another cascade or raise SelectionChanged from inside a box.
        /// </summary>
        private bool suspendEvents = false;

        private IContainer components = null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ItemList Items { get { return items; } }

        [Category("Behavior")]
        [Description("Called whenver the selection changes")]
        public event EventHandler SelectionChanged;

        public Item SelectedLeafItem
        {
            get
            {
                // Scans from the deepest box upward and returns the selection of the lowest
                // visible box that has one, or null if none does.
                for (int i = listBoxes.Count - 1; i >= 0; i--)
                {
                    // Hidden boxes can keep old items and a selection, so only visible boxes
                    // count.
                    if (listBoxes[i].Visible && listBoxes[i].SelectedIndex >= 0)
                    {
                        return (Item)listBoxes[i].SelectedItem;
                    }
                }

                return null;
            }
            set
            {
                ItemList path;

                // A null value clears every box's selection, leaving only the first box shown.
                if (value == null)
                {
                    path = new ItemList();
                }
                else
                {
                    // The path comes back leaf first. For A > B > C it is [C, B, A], and reversing
                    // it gives [A, B, C] to match box order. An item not in the tree clears the
                    // selection.
                    path = GetReversePathToItem(items, value) ?? new ItemList();
                    path.Reverse();
                }

                SetSelectionPath(path);
            }
        }

        /// <summary>
        /// Returns the path leaf first, or null when itm is not in the tree. Each level is checked
        /// directly before its children are searched depth first, so the first match found wins.
        /// For roots [A, D] with A &gt; B &gt; C, looking for C gives [C], then B is added, then A:
        /// [C, B, A].
        /// </summary>
        static private ItemList GetReversePathToItem(ItemList items, Item itm)
        {
            // Item does not override Equals, so Contains compares references; an equal-looking
            // copy of an item is not found.
            if (items.Contains(itm))
            {
                return new ItemList{ itm };
            }

            foreach (var cur in items)
            {
                var res = GetReversePathToItem(cur.Children, itm);
                if (res != null)
                {
                    res.Add(cur);
                    return res;
                }
            }

            return null;
        }
        
        public CascadingListBox()
        {
            InitializeComponent();

            items = new ItemList();
            labels = new List<CustomLabel>();
            listBoxes = new List<CustomListBox>();

            // All boxes and labels are made up front and hidden, and each box is tied to the same
            // handler, which finds the box's level by its index in listBoxes.
            for (int i = 0; i < MaxNumListBoxes; i++)
            {
                var lb = new CustomListBox()
                {
                    Dock = DockStyle.Top,
                    Visible = false
                };
                lb.SelectedIndexChanged += ListBox_SelectedIndexChanged;
                Controls.Add(lb);
                listBoxes.Add(lb);

                // Only label 0 draws a top border, and it is one pixel taller (17 instead of 16).
                var lbl = new CustomLabel(i == 0)
                {
                    Dock = DockStyle.Top,
                    Visible = false,
                    Height = LabelHeight + (i == 0 ? 1 : 0)
                };
                Controls.Add(lbl);
                labels.Add(lbl);
            }
        }

        /// <summary>
        /// Rebuilds every box from Items and keeps as much of the old selection as still exists.
        /// Level i is kept only if the previously selected item at that level is in the new list at
        /// that level. The first missing item clears that box's selection and hides every box below
        /// it. No SelectionChanged is raised here.
        /// </summary>
        public void Repopulate()
        {
            suspendEvents = true;

            var selPath = GetSelectionPath();
            var list = items;
            for (int i = 0; i < listBoxes.Count; i++)
            {
                // An empty or missing list hides the box and, because list becomes null, every box
                // after it.
                if (list != null && list.Count > 0)
                {
                    labels[i].Text = list.Header;
                    AutoSizeBox(listBoxes[i], list);
                    RepopulateBox(listBoxes[i], list);
                    // The same object must still be in the new list; the path then goes on into
                    // that item's children.
                    if (i < selPath.Count && listBoxes[i].Items.Contains(selPath[i]))
                    {
                        listBoxes[i].SelectedItem = selPath[i];
                        list = selPath[i].Children;
                    }
                    else
                    {
                        listBoxes[i].SelectedIndex = -1;
                        list = null;
                    }
                    labels[i].Visible = true;
                    listBoxes[i].Visible = true;
                }
                else
                {
                    labels[i].Visible = false;
                    listBoxes[i].Visible = false;
                    list = null;
                }
            }

            // The flag is set back to false rather than to its earlier value.
            suspendEvents = false;
        }

        protected void OnSelectionChanged(EventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        /// <summary>
        /// Brings the boxes below box idx up to date after its selection changed. Boxes idx+2 and
        /// beyond are hidden. Box idx+1 shows the children of the item selected in box idx, with
        /// nothing selected, or is hidden if there are none. With idx -1 only the hiding runs,
        /// which leaves box 0 alone and hides boxes 1 and beyond.
        /// </summary>
        void RefreshForListBoxChanged(int idx)
        {
            // The earlier flag value is saved and put back because SetSelectionPath calls this
            // while it has already suspended events.
            var prevSuspendEvents = suspendEvents;
            suspendEvents = true;

            for (int i = idx + 2; i < listBoxes.Count; i++)
            {
                labels[i].Visible = false;
                listBoxes[i].Visible = false;
            }

            if (idx >= 0 && idx < listBoxes.Count - 1)
            {
                var item = listBoxes[idx].SelectedItem as Item;
                if (item != null && item.Children.Count > 0)
                {
                    labels[idx + 1].Text = item.Children.Header;
                    // With Dock Top, controls nearer the front of the z-order are docked later, so
                    // bringing the label and then the box to the front stacks them below the boxes
                    // already shown.
                    labels[idx + 1].BringToFront();
                    labels[idx + 1].Visible = true;

                    AutoSizeBox(listBoxes[idx + 1], item.Children);
                    RepopulateBox(listBoxes[idx + 1], item.Children);
                    // Filling the box and clearing its selection raise SelectedIndexChanged on it;
                    // suspendEvents makes the handler ignore them.
                    listBoxes[idx + 1].SelectedIndex = -1;
                    listBoxes[idx + 1].BringToFront();
                    listBoxes[idx + 1].Visible = true;
                }
                else
                {
                    labels[idx + 1].Visible = false;
                    listBoxes[idx + 1].Visible = false;
                }
            }

            suspendEvents = prevSuspendEvents;
        }

        void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (suspendEvents)
            {
                return;
            }

            // IndexOf finds the box by reference, which gives the level whose children must be
            // shown next.
            int idx = listBoxes.IndexOf((CustomListBox)sender);

            RefreshForListBoxChanged(idx);

            OnSelectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Makes the box's rows match list while reusing rows it already has. Rows are overwritten
        /// in place, then added or removed at the end. For 5 rows and a list of 3, rows 0 to 2 are
        /// replaced and rows 4 and 3 removed; for 2 rows and a list of 4, both are replaced and 2
        /// are added.
        /// </summary>
        void RepopulateBox(CustomListBox listBox, ItemList list)
        {
            for (int i = 0; i < Math.Min(listBox.Items.Count, list.Count); i++)
            {
                listBox.Items[i] = list[i];
            }

            while (listBox.Items.Count < list.Count)
            {
                listBox.Items.Add(list[listBox.Items.Count]);
            }

            while (listBox.Items.Count > list.Count)
            {
                listBox.Items.RemoveAt(listBox.Items.Count - 1);
            }
        }

        void AutoSizeBox(CustomListBox listBox, ItemList list)
        {
            // Keeps whatever height is left over after whole rows and makes room for exactly
            // list.Count rows. For Height 100 and ItemHeight 13 the remainder is 9, so 4 items
            // give 9 + 52 = 61; the next call again finds a remainder of 9.
            int round = listBox.Height % listBox.ItemHeight;
            listBox.Height = round + (list.Count * listBox.ItemHeight);
        }

        /// <summary>
        /// Collects the selected item of each box from the top and stops at the first hidden or
        /// unselected box, so the path has no gaps.
        /// </summary>
        ItemList GetSelectionPath()
        {
            var list = new ItemList();
            for (int i = 0; i < listBoxes.Count; i++)
            {
                if (!listBoxes[i].Visible || listBoxes[i].SelectedIndex < 0)
                {
                    break;
                }
                list.Add((Item)listBoxes[i].SelectedItem);
            }
            return list;
        }

        /// <summary>
        /// Selects list[i] in box i level by level, opening each next box as it goes. A level whose
        /// item is not in its box is skipped. SelectionChanged is raised once at the end, even when
        /// the selection is unchanged.
        /// </summary>
        void SetSelectionPath(ItemList list)
        {
            var prevSuspendEvents = suspendEvents;
            suspendEvents = true;

            for (int i = 0; i < listBoxes.Count; i++)
            {
                listBoxes[i].SelectedIndex = -1;
            }
            // Hides boxes 1 and beyond so that only levels matched in the loop below open again.
            RefreshForListBoxChanged(-1);

            // Levels past the last box are never shown, so they are not selected either.
            for (int i = 0; i < list.Count && i < listBoxes.Count; i++)
            {
                var cur = listBoxes[i];
                if (cur.Items.Contains(list[i]))
                {
                    listBoxes[i].SelectedItem = list[i];
                    RefreshForListBoxChanged(i);
                }
            }

            suspendEvents = prevSuspendEvents;
            OnSelectionChanged(EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Name = "CascadingListBox";
            this.Size = new Size(246, 410);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Owner-drawn single-selection list box with alternating row colours, a hover highlight, a
        /// bold selected row and a mark on rows that have children.
        /// </summary>
        class CustomListBox : ListBox
        {
            static readonly Color RowBackColor1 = Color.White;
            static readonly Color RowBackColor2 = Color.FromArgb(0xF0, 0xFF, 0xF0);
            static readonly Color SelectionBackColor = Color.LightGray;
            static readonly Color SelectionForeColor = Color.DarkGray;
            static readonly Font ArrowFont = new Font("Marlett", DefaultFont.Size);

            /// <summary>
            /// lastSelected is the row to redraw when the selection moves; hot is the row under the
            /// mouse, or -1 when there is none.
            /// </summary>
            int lastSelected = -1;
            int hot = -1;

            public CustomListBox()
            {
                DrawMode = DrawMode.OwnerDrawFixed;
                SelectionMode = SelectionMode.One;
                DrawItem += CustomListBox_DrawItem;
                SelectedValueChanged += CustomListBox_SelectedValueChanged;
                MouseLeave += CustomListBox_MouseLeave;
                MouseMove += CustomListBox_MouseMove;
                MouseDown += CustomListBox_MouseDown;
                SetStyle(ControlStyles.ResizeRedraw, true);
            }

            /// <summary>
            /// Each row is drawn into a bitmap the size of the row and then copied to the screen in
            /// one call.
            /// </summary>
            private void CustomListBox_DrawItem(object sender, DrawItemEventArgs e)
            {
                if (e.Index < 0 || e.Index >= Items.Count)
                {
                    return;
                }

                var fgBrush = new SolidBrush(ForeColor);

                var selected = GetSelected(e.Index);
                // Bold fonts are made only for the selected row; otherwise the shared Font and
                // ArrowFont are used, which is why they are disposed only when selected is true.
                var font = selected ? new Font(Font, FontStyle.Bold) : Font;
                var arrowFont = selected ? new Font(ArrowFont, FontStyle.Bold) : ArrowFont;

                var bounds = e.Bounds;
                var bmp = new Bitmap(bounds.Width, e.Bounds.Height);
                var graph = Graphics.FromImage(bmp);
                // Even rows use RowBackColor1 and odd rows RowBackColor2; the hovered row
                // overrides both with a gray fill and a one-pixel outline.
                var bgColor = e.Index % 2 == 0 ? RowBackColor1 : RowBackColor2;
                if (e.Index == hot)
                {
                    bgColor = SelectionBackColor;
                }
                using (var bgBrush = new SolidBrush(bgColor))
                    graph.FillRectangle(bgBrush, 0, 0, bmp.Width, bmp.Height);
                if (e.Index == hot)
                {
                    using (var hotPen = new Pen(SelectionForeColor))
                        graph.DrawRectangle(hotPen, 0, 0, bmp.Width - 1, bmp.Height - 1);
                }

                var item = (Item)Items[e.Index];
                var textSize = graph.MeasureString(item.Text, Font);
                int x;
                if (item.Image != null)
                {
                    // The image is drawn 2 pixels from the left and centred vertically, and the
                    // text starts 4 pixels after the image's width.
                    x = item.Image.Width + 4;
                    graph.DrawImageUnscaled(item.Image, 2, (e.Bounds.Height - item.Image.Height) / 2);
                }
                else
                {
                    x = 0;
                }
                graph.DrawString(item.Text, font, fgBrush, x, (e.Bounds.Height - textSize.Height) / 2f);

                // Rows whose item has children get the mark string in ArrowFont, placed 2 pixels
                // in from the right edge.
                if (item.Children.Count > 0)
                {
                    var arrowsStr = "6";
                    var arrowTextSize = graph.MeasureString(arrowsStr, arrowFont);
                    graph.DrawString(arrowsStr, arrowFont, fgBrush, e.Bounds.Width - arrowTextSize.Width - 2, (e.Bounds.Height - textSize.Height) / 2f);
                }

                e.Graphics.DrawImage(bmp, e.Bounds, 0, 0, e.Bounds.Width, e.Bounds.Height, GraphicsUnit.Pixel);
                bmp.Dispose();
                graph.Dispose();
                fgBrush.Dispose();
                if (selected)
                {
                    font.Dispose();
                    arrowFont.Dispose();
                }
            }

            protected override void WndProc(ref Message pMsg)
            {
                // For this message WParam is used as a device context, only the area below the
                // rows is painted, and base.WndProc is skipped, so the default handling never runs
                // for it.
                if (pMsg.Msg == 0x14)
                {
                    var graph = Graphics.FromHdc(pMsg.WParam);
                    EraseActualBackground(graph);
                    graph.Dispose();
                    return;
                }

                base.WndProc(ref pMsg);
            }

            /// <summary>
            /// Paints with BackColor only the area that no row covers. With a client height of 100
            /// and 5 rows of 13, rows end at 65 and the strip from 65 to 100 is filled.
            /// </summary>
            private void EraseActualBackground(Graphics g)
            {
                var draw = ClientSize;
                var bottomHeight = draw.Height - (Items.Count * ItemHeight);
                if (bottomHeight > 0)
                {
                    using (var bgBrush = new SolidBrush(BackColor))
                        g.FillRectangle(bgBrush, 0, Items.Count * ItemHeight, ClientSize.Width, bottomHeight);
                    return;
                }

                // When the rows reach the bottom and IntegralHeight is off, the pixel lines at the
                // bottom where IndexFromPoint finds no row are counted upward from the last line
                // and filled.
                if (!IntegralHeight)
                {
                    int lastItem = ClientSize.Height - 1;
                    int emptyPixels = 0;
                    while (lastItem >= 0 && IndexFromPoint(0, lastItem) == -1)
                    {
                        emptyPixels++;
                        lastItem--;
                    }

                    if (emptyPixels > 0)
                    {
                        using (var bgBrush = new SolidBrush(BackColor))
                            g.FillRectangle(bgBrush, 0, ClientSize.Height - emptyPixels, ClientSize.Width, emptyPixels);
                    }
                }
            }

            /// <summary>
            /// The old selected row is invalidated so it is redrawn without bold; the new one is
            /// redrawn by the list box itself.
            /// </summary>
            private void CustomListBox_SelectedValueChanged(object sender, EventArgs e)
            {
                if (lastSelected >= 0 && lastSelected < Items.Count)
                {
                    InvalidateItem(lastSelected);
                }
                lastSelected = SelectedIndex;
            }

            private void CustomListBox_MouseLeave(object sender, EventArgs e)
            {
                if (hot >= 0)
                {
                    var value = hot;
                    hot = -1;
                    InvalidateItem(value);
                }
            }

            /// <summary>
            /// Only a change of hovered row invalidates anything, and only the old and new rows,
            /// which keeps redrawing small while the mouse moves within a row.
            /// </summary>
            private void CustomListBox_MouseMove(object sender, MouseEventArgs e)
            {
                int itemIdx = IndexFromPoint(e.X, e.Y);
                if (itemIdx != -1)
                {
                    if (itemIdx != hot)
                    {
                        int oldValue = hot;
                        hot = itemIdx;
                        if (oldValue >= 0)
                        {
                            InvalidateItem(oldValue);
                        }
                        if (hot >= 0)
                        {
                            InvalidateItem(hot);
                        }
                    }
                }
                else
                {
                    if (hot >= 0)
                    {
                        var value = hot;
                        hot = -1;
                        InvalidateItem(value);
                    }
                }
            }

            /// <summary>
            /// The previously selected row is redrawn on a press, before the selection moves.
            /// </summary>
            private void CustomListBox_MouseDown(object sender, MouseEventArgs e)
            {
                if (lastSelected >= 0 && lastSelected < Items.Count)
                {
                    InvalidateItem(lastSelected);
                }
            }

            /// <summary>
            /// Forces the redrawing of the item.
            /// </summary>
            /// <param name="itemIdx">Index of the item.</param>
            private void InvalidateItem(int itemIdx)
            {
                // Indexes past the last row are ignored, and an empty rectangle is not
                // invalidated.
                if (itemIdx >= Items.Count)
                {
                    return;
                }
                var rc = GetItemRectangle(itemIdx);
                if (!rc.IsEmpty)
                {
                    this.Invalidate(rc);
                }
            }
        }

        /// <summary>
        /// Header label painted entirely by OnPaint, with double buffering so resizing does not
        /// flicker.
        /// </summary>
        class CustomLabel : Label
        {
            public static readonly Color TextColor = Color.White;

            public static readonly Color BorderColor = System.Windows.Forms.VisualStyles.VisualStyleInformation.TextControlBorder;

            public static readonly Color TopGradientColor = Color.FromArgb(0, 90, 0);

            public static readonly Color BottomGradientColor = Color.Black;

            public bool TopBorder { get; set; }

            public CustomLabel(bool topBorder)
            {
                ForeColor = TextColor;
                TopBorder = topBorder;

                BorderStyle = BorderStyle.None;

                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            }

            /// <summary>
            /// Fills a vertical gradient from TopGradientColor to BottomGradientColor, draws the
            /// left and right borders, draws the top border only when TopBorder is set, and centres
            /// the text both ways.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                var bgBrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, Width, Height), TopGradientColor, BottomGradientColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                var borderPen = new Pen(BorderColor, 1);

                e.Graphics.FillRectangle(bgBrush, 0, 0, Width, Height);

                if (TopBorder)
                {
                    e.Graphics.DrawLine(borderPen, 0, 0, Width, 0);
                }
                e.Graphics.DrawLine(borderPen, 0, 0, 0, Height);
                e.Graphics.DrawLine(borderPen, Width - 1, 0, Width - 1, Height);

                var textBrush = new SolidBrush(ForeColor);
                var format = new StringFormat()
                {
                    LineAlignment = StringAlignment.Center,
                    Alignment = StringAlignment.Center
                };
                e.Graphics.DrawString(Text, Font, textBrush, new RectangleF(0, 0, Width, Height), format);

                format.Dispose();
                textBrush.Dispose();
                borderPen.Dispose();
                bgBrush.Dispose();
            }
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace SharedControls
{
	/// <summary>
	/// A list box that owner-draws TreeBoxItem entries as an indented tree and raises
	/// SelectionReallyChanged only when selection lands on a selectable item.
	/// </summary>
	[DefaultEvent("SelectionReallyChanged")]
	public class TreeBox : System.Windows.Forms.ListBox
	{
		private Color _rowColor1 = Color.White;
		[Category("Appearance"), Description("The background color for every even row.")]
		public Color RowBackColor1 { get { return _rowColor1; } set { _rowColor1 = value; Refresh(); } }

		private Color _rowColor2 = Color.FromArgb(240, 255, 240);
		[Category("Appearance"), Description("The background color for every odd row.")]
		public Color RowBackColor2 { get { return _rowColor2; } set { _rowColor2 = value; Refresh(); } }

		private Color _selectionBackColor = Color.LightGray;
		[Category("Appearance"), Description("The background color for the selected row.")]
		public Color SelectionBackColor { get { return _selectionBackColor; } set { _selectionBackColor = value; Refresh(); } }

		private Color _selectionForeColor = Color.DarkGray;
		[Category("Appearance"), Description("The foreground color for the selected row.")]
		public Color SelectionForeColor { get { return _selectionForeColor; } set { _selectionForeColor = value; Refresh(); } }

		private const int PIXELS_PER_INDENT = 10;
		private int _lastSelected = -1;
		private int _hot = -1;
		/// <summary>
		/// Counter rather than flag so nested programmatic selection changes stay silent until
		/// every one has finished.
		/// </summary>
		private int _supressSelectionEvent = 0;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DrawMode DrawMode
		{
			get { return base.DrawMode; }
			// The setter ignores the value so designer-generated code cannot undo the owner-draw
			// mode set in the constructor.
			set { }	//Nobody here but us chickens (this is here so the designer doesn't punch us on it's way by.  Next time, my pretty, you won't be so lucky!)
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SelectionMode SelectionMode
		{
			get { return base.SelectionMode; }
			// Ignored for the same reason; the selection logic assumes exactly one selected index.
			set { }	//Nobody here but us chickens (this is here so the designer doesn't punch us on it's way by.  Next time, my pretty, you won't be so lucky!)
		}

		private bool _repaintOnMouseLeave = true;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool RepaintOnMouseLeave { get { return _repaintOnMouseLeave; } set { _repaintOnMouseLeave = value; } }

		public TreeBox()
		{
			// Writes go to base because the overridden setters above discard them.
			base.DrawMode = DrawMode.OwnerDrawFixed;
			base.SelectionMode = SelectionMode.One;
			this.DrawItem += TreeBox_DrawItem;
			this.SelectedValueChanged += TreeBox_SelectedValueChanged;
			this.MouseLeave += TreeBox_MouseLeave;
			this.MouseMove += TreeBox_MouseMove;
			this.MouseDown += TreeBox_MouseDown;

			this.SetStyle(ControlStyles.ResizeRedraw, true);
		}

		#region Paint Stuff~
		/// <summary>
		/// Each array has one slot per indent level of the item; slot i is the connector column at
		/// i * PIXELS_PER_INDENT + 5 pixels.
		/// </summary>
		private void GetLinesToDraw(int pIdx, out bool[] pTopHalves, out bool[] pBottomHalves, out bool[] pRightHalves)
		{
			int indent = ((TreeBoxItem)Items[pIdx]).Indent;
			pTopHalves = new bool[indent]; pBottomHalves = new bool[indent]; pRightHalves = new bool[indent];

			/*
			 * Crawl backwards (out from the children and up the tree), looking for cues to the lines to draw
			 * 
			 * Base:	I get a half-length line on the right.
			 *			My parent gets a half-length line on the right.
			 *			My parent gets a full-length line on the bottom.
			 *			
			 * Continued Backwards:	Has (a) less-indented predecessor/child that comes after me.
			 * 
			 * Recursive Algorithm:
			 *	ItemOperations(originalIndex, parentIndex)
			 *		Has(a) less-indented predecessor/child that comes after me.  If so{
			 *			Draw a full-length line on it's indent level.
			 *		ItemOperations(originalIndex, parentIndex.Parent) }
			 */

			int parentIndex = GetParentOf(pIdx);
			if (parentIndex != -1)
			{
				//Get the parent's indent
				int parentIndent = ((TreeBoxItem)Items[parentIndex]).Indent;
				// The parent's indent is always less than this item's, so the index is within the
				// arrays.
				pTopHalves[parentIndent] = pRightHalves[parentIndent] = true;

				//Recursive helper to do stuff (we do it in a recursive function instead of a loop so we can exit early)
				GetLinesToDrawHelper(pIdx, parentIndex, ref pTopHalves, ref pBottomHalves, ref pRightHalves);
			}
		}
		/// <summary>
		/// Walks up the ancestors; any ancestor with a direct child after the original item needs a
		/// full vertical line through this row at that ancestor's column.
		/// </summary>
		private void GetLinesToDrawHelper(int pOriginalIdx, int pParentIdx, ref bool[] pTopHalves, ref bool[] pBottomHalves, ref bool[] pRightHalves)
		{
			//Check to see it we have a child of myParent (we're checking here so we can use the childIndex later to narrow the recursion)
			int child = GetChildOfAfter(pParentIdx, pOriginalIdx);
			if (child >= 0)
			{
				int parentIndent = ((TreeBoxItem)Items[pParentIdx]).Indent;
				// Top and bottom together make a full-height line; top alone, set by the caller,
				// is the elbow for the last child.
				pBottomHalves[parentIndent] = pTopHalves[parentIndent] = true;
			}

			int grandParent = GetParentOf(pParentIdx);
			if (grandParent >= 0)
				GetLinesToDrawHelper(pOriginalIdx, grandParent, ref pTopHalves, ref pBottomHalves, ref pRightHalves);
		}

		/// <summary>
		/// The parent is the nearest earlier item with a smaller indent; top-level items return -1.
		/// </summary>
		private int GetParentOf(int pIdx)
		{
			int indent = ((TreeBoxItem)Items[pIdx]).Indent;

			//If I have any parents, they are a succession of <n indent items behind me
			for (int i = pIdx - 1; i >= 0; i--)
				if (((TreeBoxItem)Items[i]).Indent < indent)
					return i;

			return -1;
		}
		/// <summary>
		/// Returns the first direct child (indent exactly parent + 1) after pAfterIdx, stopping at
		/// the end of the parent's subtree; -1 when none.
		/// </summary>
		private int GetChildOfAfter(int pParent, int pAfterIdx)
		{
			int parentIndent = ((TreeBoxItem)Items[pParent]).Indent;
			int indentFilter = parentIndent + 1;

			//Fetch a child
			for (int i = pParent + 1; i < Items.Count; i++)
			{
				TreeBoxItem item = (TreeBoxItem)Items[i];

				//Out of this parent's family tree?!
				if (item.Indent <= parentIndent)
					break;

				//Else, we might be a child
				if (i > pAfterIdx	//..But we need to be after the requested index
					&& item.Indent == indentFilter)
					return i;
			}

			return -1;
		}

		private void TreeBox_DrawItem(object pSender, DrawItemEventArgs e)
		{
			// The framework can raise DrawItem with index -1 when the list is empty.
			if (e.Index < 0 || e.Index >= Items.Count)
				return;

			bool isSelected = GetSelected(e.Index);
			TreeBoxItem tItem = Items[e.Index] as TreeBoxItem;
			if (tItem != null)
			{
				Rectangle newBounds = e.Bounds;
				// The row is drawn off-screen and copied in one call, so the background and lines
				// do not flicker separately.
				Bitmap drawSurf = new Bitmap(newBounds.Width, e.Bounds.Height);
				Graphics g = Graphics.FromImage(drawSurf);
				// Example: index 0 and 2 take RowBackColor1, index 1 takes RowBackColor2.
				Color backc = (e.Index % 2 == 0) ? RowBackColor1 : RowBackColor2;

				//Set up highlight
				if (e.Index == _hot)
					backc = SelectionBackColor;
				using (Brush backBrush = new SolidBrush(backc))
					g.FillRectangle(backBrush, 0, 0, drawSurf.Width, drawSurf.Height);

				//Get our lines to draw
				bool[] topHalves, rightHalves, bottomHalves; GetLinesToDraw(e.Index, out topHalves, out bottomHalves, out rightHalves);
				Pen myPen = new Pen(this.ForeColor); myPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				for (int i = 0; i < topHalves.Length; i++)
				{
					if (topHalves[i])
						g.DrawLine(myPen, i * PIXELS_PER_INDENT + 5, 0, i * PIXELS_PER_INDENT + 5, e.Bounds.Height / 2);
					if (bottomHalves[i])
						g.DrawLine(myPen, i * PIXELS_PER_INDENT + 5, e.Bounds.Height / 2, i * PIXELS_PER_INDENT + 5, e.Bounds.Height);
					if (rightHalves[i])
						g.DrawLine(myPen, i * PIXELS_PER_INDENT + 5, e.Bounds.Height / 2, (i + 1) * PIXELS_PER_INDENT, e.Bounds.Height / 2);
				}

				//Draw shallow rectangle under our text.
				if (e.Index == _hot)
					using (Pen hotPen = new Pen(this.SelectionForeColor))
						g.DrawRectangle(hotPen, 0,0, drawSurf.Width-1, drawSurf.Height-1);

				//Draw text~
				SizeF textSize = g.MeasureString(tItem.Item.ToString(), this.Font);
				Font usedFont = (isSelected) ? new Font(this.Font, FontStyle.Bold) : this.Font;
				Brush usedBrush = new SolidBrush(tItem.Enabled ? this.ForeColor : SystemColors.GrayText);
				// Text starts at Indent * 10 pixels, right where the connector from the previous
				// column ends.
				g.DrawString(tItem.Item.ToString(), usedFont, usedBrush, tItem.Indent * PIXELS_PER_INDENT, ((float)e.Bounds.Height - textSize.Height) / 2.0f);

				//Tada!~
				e.Graphics.DrawImage(drawSurf, e.Bounds, 0, 0, e.Bounds.Width, e.Bounds.Height, GraphicsUnit.Pixel);

				//Trash it out
				drawSurf.Dispose();
				g.Dispose();
				myPen.Dispose();
				usedBrush.Dispose();
				if (isSelected)
					usedFont.Dispose();
			}
		}

		//Basically paints the background.  There's a special case where the client area still has leftover area (since we have no space to draw the item into)
		//That said, there's two ways we want to WM_ERASEBKGND~
		// - There are leftover pixels that don't belong to an item.
		// - When we have IntegralHeight off, our client still needs updating.
		protected override void WndProc(ref Message pMsg)
		{
			// Erasing ourselves and returning keeps the default erase from wiping owner-drawn rows
			// before they are redrawn.
			if (pMsg.Msg == 0x14)//0x14 = WM_ERASEBKGND
			{
				Graphics g = Graphics.FromHdc(pMsg.WParam);
				EraseActualBackground(g);
				g.Dispose();
				return;
			}

			base.WndProc (ref pMsg);
		}
		private void EraseActualBackground(Graphics pGraphics)
		{
			// Example: 100 pixel client, 6 items of 13 pixels leaves 22 pixels below the last
			// item.
			int leftoverHeight = this.ClientSize.Height - Items.Count * this.ItemHeight;
			if (leftoverHeight > 0)
			{
				//Again, no items here
				using (Brush backBrush = new SolidBrush(this.BackColor))
					pGraphics.FillRectangle(backBrush, 0, Items.Count * this.ItemHeight, this.ClientSize.Width, leftoverHeight);
			}
			else if (IntegralHeight == false)
			{
				//Get the number of partial pixels at the bottom, and draw BackColor on them because OnPaint's event doesn't give us a choice in this
				int partialY = this.ClientSize.Height - 1;
				int partialItems = 0;
				// Steps up from the bottom pixel row until a pixel belongs to an item; the count
				// is the height of the partly shown strip.
				while (partialY >= 0 && IndexFromPoint(0, partialY) == -1)
				{
					partialY--;
					partialItems++;
				}

				//Paint our extra space
				if (partialItems > 0)
					using (Brush backBrush = new SolidBrush(this.BackColor))
						pGraphics.FillRectangle(backBrush, 0, this.ClientSize.Height - partialItems, this.ClientSize.Width, partialItems);
			}
		}
		#endregion

		#region Special stuff~
		private void TreeBox_SelectedValueChanged(object pSender, EventArgs e)
		{
			//Are we supressing selections?
			if (_supressSelectionEvent > 0)
				return;

			//Draw old
			if (_lastSelected >= 0 && _lastSelected < Items.Count)
				InvalidateItem(_lastSelected);
			
			// Cleared selection is reported as a real change with new index -1.
			if (this.SelectedIndex < 0)
				OnSelectionReallyChanged(_lastSelected, SelectedIndex);
			else if (((TreeBoxItem)SelectedItem).Selectable)
				OnSelectionReallyChanged(_lastSelected, SelectedIndex);
			else if (!((TreeBoxItem)SelectedItem).Enabled)
			{
				//Revert silently
				int oldIdx = SelectedIndex;
				this._supressSelectionEvent++;
				// The old index may be past the end if items were removed, so it falls back to no
				// selection.
				SelectedIndex = (_lastSelected >= Items.Count) ? -1 : _lastSelected;
				this._supressSelectionEvent--;

				InvalidateItem(oldIdx);
			}
			else
			{
				//Select the first selectable item WHICH IS AFTER US (it is by that logic possibly -1)
				int idx = SelectedIndex;
				// Searches only forward; with no selectable item after this one, selection is
				// cleared.
				while (idx < Items.Count && !((TreeBoxItem)Items[idx]).Selectable)
					idx++;
				if (idx >= Items.Count)
					idx = -1;
				// Setting SelectedIndex re-enters this handler, which must see the clicked index
				// as the previous one.
				_lastSelected = SelectedIndex;
				SelectedIndex = idx;
			}

			//Regardless of the outcome of the above, we need to rember the change is done
			_lastSelected = SelectedIndex;
		}
		private void TreeBox_MouseLeave(object pSender, EventArgs e)
		{
			if (RepaintOnMouseLeave && _hot >= 0)
			{
				int oldLoc = _hot; _hot = -1;
				InvalidateItem(oldLoc);
			}
		}
		private void TreeBox_MouseMove(object pSender, MouseEventArgs e)
		{
			int under = IndexFromPoint(e.X, e.Y);

			//This is how the tooltip works for "disabled" and "non-disabled" items respectively (disabled are hot/cold)
			bool disabled = (under == -1);
			// Empty space and disabled items both count as not hoverable, so neither gets
			// highlighted.
			if (!disabled)
			{
				TreeBoxItem tb = (TreeBoxItem)Items[under];
				if (!tb.Enabled)
					disabled = true;
			}

			//Is this actually a valid point?  If not, we don't care
			if (!disabled)
			{
				if (under != _hot)
				{
					int oldLoc = _hot; _hot = under;
					if (oldLoc >= 0)
						InvalidateItem(oldLoc);
					if (_hot >= 0)
						InvalidateItem(_hot);
				}
			}
			else
			{
				//We went outside the region; invalidate me?
				if (_hot >= 0)
				{
					int oldLoc = _hot; _hot = -1;	//We need to take this under a diff. var to prevent refreshing twice (which refresh doesn't cover in the low-level)
					InvalidateItem(oldLoc);
				}
			}
		}
		private void TreeBox_MouseDown(object sender, MouseEventArgs e)
		{
			//Draw old
			if (_lastSelected >= 0 && _lastSelected < Items.Count)
				InvalidateItem(_lastSelected);
		}

		//Redraw utility
		private void InvalidateItem(int pItemIndex)
		{
			// Negative indexes are not filtered here; callers check for -1 first.
			if (pItemIndex >= this.Items.Count)
				return;

			Rectangle itemRect = this.GetItemRectangle(pItemIndex);
			if (!itemRect.IsEmpty)
				Invalidate(itemRect);
		}
		#endregion

		#region Events
		public delegate void SelectionReallyChangedHandler(TreeBox pSender, int pOldSelection, int pNewSelection);
		[Description("Called whenever the selected item actually changes.")]
		public event SelectionReallyChangedHandler SelectionReallyChanged;
		/// <summary>
		/// Passes indexes, so -1 on either side means no selection.
		/// </summary>
		private void OnSelectionReallyChanged(int pOld, int pNew) { if (SelectionReallyChanged != null) SelectionReallyChanged(this, pOld, pNew); }
		#endregion

		//Static Collection (used so people can't get to add stuff normally, and know they're getting the right item object)
		private class TreeBoxItemCollection : System.Windows.Forms.ListBox.ObjectCollection
		{
			public TreeBoxItemCollection(System.Windows.Forms.ListBox owner) : base(owner) { }

			public override object this[int index]
			{
				get { return base[index]; }
				set
				{
					// Every item must be a TreeBoxItem because drawing and selection cast items
					// without checking.
					if (!(value is TreeBoxItem)) throw new System.ArgumentException("value must be of type TreeBoxItem!");
					base[index] = value;
				}
			}
		}
		//Can't use designer, no inheritence, defeats the whole point
		protected override ListBox.ObjectCollection CreateItemCollection() { return new TreeBoxItemCollection(this); }
	}

	//Just a simple class for organizing
	public class TreeBoxItem
	{
		private object _item;
		public object Item { get { return _item; } set { _item = value; } }
		private object _tag;
		public object Tag { get { return _tag; } set { _tag = value; } }
		private bool _selectable;
		public bool Selectable { get { return _selectable; } set { _selectable = value; } }
		private bool _enabled;
		public bool Enabled { get { return _enabled; } set { _enabled = value; } }
		private int _indent;
		public int Indent { get { return _indent; } set { _indent = value; } }

		/// <summary>
		/// Indent 0 is top level; a child must sit at exactly its parent's indent + 1 to count as a
		/// direct child for line drawing.
		/// </summary>
		public TreeBoxItem(object pItem, object pTag, bool pSelectable, bool pEnabled, int pIndent)
		{
			_item = pItem; _tag = pTag; _selectable = pSelectable; _enabled = pEnabled; _indent = pIndent;
		}
	}
}

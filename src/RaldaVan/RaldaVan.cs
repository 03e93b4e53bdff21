/*
 * Shows a TkMessageBase in a PropertyGrid inside an auto-scrolling panel so its fields can be
 * viewed and edited. Each setting (message, type, masks, read-only, header, MAC getters) is stored
 * and triggers Repopulate unless SuppressRepopulate is set. Repopulate passes a RaldaVanInfo
 * snapshot of those settings to the grid through a TkMessageTypeDescriptor, reusing the grid once
 * it exists. The selected row becomes a byte range of the packed message by summing the sizes of
 * earlier sibling rows at each level up to the root. Edits raise ItemValueChanged and selection
 * changes raise SelectedBytesChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Reflection;
using Utilities;

using TkMessages;
using AutoPacker;

using System.Security.Permissions;
using System.ComponentModel;

using TekHost;

namespace SharedControls.RaldaVan
{
    [DefaultEvent("ItemValueChanged")]
    public class RaldaVan : UserControl
    {
        /// <summary>
        /// The shown and editable masks are copied into every RaldaVanInfo; byte sizes of selected
        /// fields use their intersection.
        /// </summary>
        Utilities.PackAttributes _shownMask = PackAttributes.AllAutomatic;
        Utilities.PackAttributes _editableMask = PackAttributes.AllAutomatic;
        TkMessageHeader _msgHeader = new TkMessageHeader();

        private Panel _pnlMain;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip _toolTipper;
        private MacGetter _oltMacGetter;
        private MacGetter _onuMacGetter;
        private MacGetter _linkMacGetter;
        /// <summary>
        /// With SuppressRepopulate set, a caller can change several settings and then call
        /// Repopulate once; the stored settings still apply to that call.
        /// </summary>
        private bool _suppressRepopulate = false;
        
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SuppressRepopulate
        {
            get { return _suppressRepopulate; }
            set { _suppressRepopulate = value; }
        }

        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TkMessageBase Message
        {
            get { return _msg; }
            // Assigning null leaves the current grid as it is, since Repopulate skips its work
            // when there is no message.
            set { _msg = value; if(!SuppressRepopulate) Repopulate(); }
        }

        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MessageTypes MessageType
        {
            get { return _type; }
            // An explicit type clears _typeInferred, so Repopulate keeps it instead of reading the
            // message's classifier; setting NULL turns inference back on.
            set { _type = value; _typeInferred = false; if(!SuppressRepopulate) Repopulate(); }
        }

        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PackAttributes ShownFieldsMask
        {
            get { return _shownMask; }
            set { _shownMask = value; if (!SuppressRepopulate) Repopulate(); }
        }

        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PackAttributes EditableFieldsMask
        {
            get { return _editableMask; }
            set { _editableMask = value; if (!SuppressRepopulate) Repopulate(); }
        }

        TkMessageBase _msg;
        MessageTypes _type;
        /// <summary>
        /// True while _type came from the message's classifier rather than from MessageType.
        /// </summary>
        bool _typeInferred;

        bool _readOnly = false;

        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; if (!SuppressRepopulate) Repopulate(); }
        }

        

        /// <summary>
        /// A null getter is replaced by NullMacGetter in each RaldaVanInfo.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MacGetter OltMacGetter
        {
            get
            {
                return _oltMacGetter;
            }
            set
            {
                _oltMacGetter = value; if (!SuppressRepopulate) Repopulate();
            }
        }
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MacGetter OnuMacGetter
        {
            get
            {
                return _onuMacGetter;
            }
            set
            {
                _onuMacGetter = value; if (!SuppressRepopulate) Repopulate();
            }
        }
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MacGetter LinkMacGetter
        {
            get
            {
                return _linkMacGetter;
            }
            set
            {
                _linkMacGetter = value; if(!SuppressRepopulate) Repopulate();
            }
        }

        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TkMessageHeader MessageHeader { get { return _msgHeader; } set { _msgHeader = value; if (!SuppressRepopulate) Repopulate(); } }

        /// <summary>
        /// -1 when there is no grid or no selected row; otherwise the byte offset from
        /// GetSelectionOffset.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedBytesOffset
        {
            get
            {
                return GetSelectionOffset();
            }
        }

        /// <summary>
        /// 0 when there is no grid or no selected row.
        /// </summary>
        [Browsable(false)][DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedBytesLength
        {
            get
            {
                return GetSelectionLength();
            }
        }

        public RaldaVan()
        {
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._pnlMain = new System.Windows.Forms.Panel();
            this._toolTipper = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // _pnlMain
            // 
            this._pnlMain.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this._pnlMain.AutoScroll = true;
            this._pnlMain.Location = new System.Drawing.Point(0, 0);
            this._pnlMain.Name = "_pnlMain";
            this._pnlMain.Size = new System.Drawing.Size(400, 320);
            this._pnlMain.TabIndex = 1;
            // 
            // RaldaVan
            // 
            this.Controls.Add(this._pnlMain);
            this.Name = "RaldaVan";
            this.Size = new System.Drawing.Size(400, 320);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Clears all tooltips, then either creates the grid or gives the existing one a fresh
        /// descriptor built from the current settings and expands every row. A message class
        /// without TkMessageClassifierAttribute throws ApplicationException whenever the type must
        /// be inferred.
        /// </summary>
        public void Repopulate()
        {
            _toolTipper.RemoveAll();
            _pnlMain.SuspendLayout();

            if (_msg != null)
            {
                // When MessageType is NULL, the type comes from the message class's classifier
                // attribute. It is stored in _type, so later reads of MessageType return it, and
                // is inferred again for each message until MessageType is set.
                if (_type == MessageTypes.NULL || _typeInferred)
                {
                    object[] attr = _msg.GetType().GetCustomAttributes(typeof(TkMessageClassifierAttribute), false);
                    if (attr.Length == 0)
                        throw new ApplicationException("Message type must be classified!");
                    _type = ((TkMessageClassifierAttribute)attr[0]).AssocType;
                    _typeInferred = true;
                }

                // Only the panel's first control is treated as the grid; when that control is not
                // a PropertyGrid or there is none, the panel is emptied before a new grid is
                // added.
                PropertyGrid current = GetCurrentMessageControl();
                if (current == null)
                {
                    _pnlMain.Controls.Clear();
                    _pnlMain.Controls.Add(CreateNewMessageControl());
                }
                else
                {
                    current.SelectedObject = new TkMessageTypeDescriptor(GetMessageEditorInfo(), _readOnly);
                    current.ExpandAllGridItems();
                }
            }
            _pnlMain.ResumeLayout();
        }

        /// <summary>
        /// Expands every row of the current grid; does nothing before the first Repopulate with a
        /// message.
        /// </summary>
        public void ExpandAll()
        {
            if (_pnlMain.Controls.Count > 0)
            {
                PropertyGrid curr = _pnlMain.Controls[0] as PropertyGrid;
                if (curr != null)
                    curr.ExpandAllGridItems();
            }
        }

        public void CollapseAll()
        {
            PropertyGrid current = GetCurrentMessageControl();
            if (current != null)
                current.CollapseAllGridItems();
        }


        /// <summary>
        /// Unlike Repopulate, this keeps the grid's descriptor object, replaces its info and
        /// read-only flag, then redraws. The cast relies on the selected object being the
        /// TkMessageTypeDescriptor set by this class.
        /// </summary>
        public void RefreshFields()
        {
            PropertyGrid current = GetCurrentMessageControl();
            if (current != null)
            {
                TkMessageTypeDescriptor descriptor = (TkMessageTypeDescriptor)current.SelectedObject;
                descriptor.Info = GetMessageEditorInfo();
                descriptor.ReadOnly = _readOnly;
                current.Refresh();
            }
        }

        private PropertyGrid GetCurrentMessageControl()
        {
            if (_pnlMain.Controls.Count > 0)
                return _pnlMain.Controls[0] as PropertyGrid;
            return null;
        }

        /// <summary>
        /// Takes a snapshot of the current property values; later setting changes reach the grid
        /// only through another Repopulate or RefreshFields.
        /// </summary>
        private RaldaVanInfo GetMessageEditorInfo()
        {
            return new RaldaVanInfo() {
                ShownFieldsMask = this.ShownFieldsMask,
                EditableFieldsMask = this.EditableFieldsMask,
                MessageInstance = this.Message,
                MessageType = this.MessageType,
                MessageHeader = this.MessageHeader,
                OltMacGetter = OltMacGetter ?? NullMacGetter,
                OnuMacGetter = OnuMacGetter ?? NullMacGetter,
                LinkMacGetter = LinkMacGetter ?? NullMacGetter
            };
        }

        /// <summary>
        /// Builds a grid with no toolbar and no sorting, fills the panel with it and fully expands
        /// it. The two PropertyValueChanged handlers run in the order they were added, so
        /// ItemValueChanged listeners see the grid after its rows are restored.
        /// </summary>
        private PropertyGrid CreateNewMessageControl()
        {
            PropertyGrid ret = new PropertyGrid() { Dock = DockStyle.Fill };

            ret.ToolbarVisible = false;
            ret.PropertySort = PropertySort.NoSort;

            ret.SelectedObject = new TkMessageTypeDescriptor(GetMessageEditorInfo(), _readOnly);

            ret.PropertyValueChanged += delegate(object sender, PropertyValueChangedEventArgs e)
            {
                PropertyGrid pg = (PropertyGrid)sender;
                // Mono's Refresh rebuilds every row collapsed and selects the first, where .NET's
                // keeps them, so the expanded rows and the edited row are found again by label.
                string selected = LabelPath(pg.SelectedGridItem);
                List<string> expanded = AllRows(Root(pg.SelectedGridItem)).Where(r => r.Expanded).Select(LabelPath).ToList();
                pg.Refresh();
                // Rows are matched by label path against the state saved before Refresh; the
                // selection is reassigned only when it points at a different row object.
                foreach (GridItem row in AllRows(Root(pg.SelectedGridItem)))
                {
                    string path = LabelPath(row);
                    if (expanded.Contains(path) && !row.Expanded) row.Expanded = true;
                    if (path == selected && row != pg.SelectedGridItem) pg.SelectedGridItem = row;
                }
                // An edited row that is expandable but collapsed is opened along with all rows
                // beneath it.
                if (pg.SelectedGridItem.Expandable && !pg.SelectedGridItem.Expanded)
                {
                    RecursiveExpand(pg.SelectedGridItem);
                }
            };

            ret.SelectedGridItemChanged += delegate(object sender, SelectedGridItemChangedEventArgs e)
            {
                OnSelectedBytesChanged(EventArgs.Empty);
            };

            ret.PropertyValueChanged += delegate(object sender, PropertyValueChangedEventArgs e)
            {
                OnItemValueChanged(EventArgs.Empty);
            };

            ret.ExpandAllGridItems();
            return ret;
        }

        /// <summary>
        /// Joins the labels from below the root down to itm with newlines; the root gives "" and a
        /// row "Length" under "Header" gives "\nHeader\nLength".
        /// </summary>
        static string LabelPath(GridItem itm)
        {
            return itm.Parent == null ? "" : LabelPath(itm.Parent) + "\n" + itm.Label;
        }

        /// <summary>
        /// Follows Parent links up to the row that has none.
        /// </summary>
        static GridItem Root(GridItem itm)
        {
            return itm.Parent == null ? itm : Root(itm.Parent);
        }

        /// <summary>
        /// The row and every row below it, each before its children.
        /// </summary>
        static List<GridItem> AllRows(GridItem itm)
        {
            List<GridItem> rows = new List<GridItem> { itm };
            foreach (GridItem sub in itm.GridItems)
                rows.AddRange(AllRows(sub));
            return rows;
        }

        /// <summary>
        /// Expands children before the row itself, and only expands rows that report Expandable.
        /// </summary>
        static void RecursiveExpand(GridItem itm)
        {
            foreach(GridItem subitm in itm.GridItems)
            {
                RecursiveExpand(subitm);
            }

            if (itm.Expandable)
            {
                itm.Expanded = true;
            }
        }

        /// <summary>
        /// Climbs from the selected row to the root, adding at each level the bytes of the siblings
        /// before the current row. Example: a row after siblings of 2 and 4 bytes, whose parent
        /// follows a 6-byte sibling, starts at offset 12.
        /// </summary>
        int GetSelectionOffset()
        {
            PropertyGrid current = GetCurrentMessageControl();
            if (current == null)
                return -1;
            GridItem itm = current.SelectedGridItem;
            if(itm == null)
                return -1;

            int numberOfBytes = 0;
            while (itm.Parent != null)
            {
                numberOfBytes += CalculatePreviousSiblingSize(itm);
                itm = itm.Parent;
            }

            return numberOfBytes;
        }


        /// <summary>
        /// Sums the sizes of the siblings that come before itm in descriptor order; if itm is not
        /// found, all siblings are counted.
        /// </summary>
        int CalculatePreviousSiblingSize(GridItem itm)
        {
            if (itm.Parent == null) return 0;
            int val = 0;
            foreach (GridItem sib in InDescriptorOrder(itm.Parent))
            {
                if (sib == itm) break;
                val += CalculateByteSizeForGridItem(sib);
            }
            return val;
        }

        /// <summary>
        /// A grid may list rows sorted by label whatever PropertySort says (Mono's does), so the
        /// rows are put back in the order their descriptors give, which is the packed order.
        /// </summary>
        static IEnumerable<GridItem> InDescriptorOrder(GridItem parent)
        {
            // The top row takes its properties straight from its value, and lower rows take them
            // from their descriptor's converter. Rows are matched to descriptors by comparing each
            // label with DisplayName; a label with no match gets index -1 and sorts first.
            PropertyDescriptorCollection props = parent.PropertyDescriptor == null
                ? TypeDescriptor.GetProperties(parent.Value)
                : parent.PropertyDescriptor.Converter.GetProperties(parent.Value);
            List<string> names = new List<string>();
            foreach (PropertyDescriptor pd in props)
                names.Add(pd.DisplayName);
            List<GridItem> items = new List<GridItem>();
            foreach (GridItem item in parent.GridItems)
                items.Add(item);
            items.Sort((a, b) => names.IndexOf(a.Label).CompareTo(names.IndexOf(b.Label)));
            return items;
        }


        int GetSelectionLength()
        {
            PropertyGrid current = GetCurrentMessageControl();
            if (current == null)
                return 0;
            GridItem itm = current.SelectedGridItem;
            if (itm == null)
                return 0;
            return CalculateByteSizeForGridItem(itm);
        }

        /// <summary>
        /// Rows without a TkMessagePropertyDescriptor are sized with the control's MessageType and
        /// all automatic attributes. A field that is hidden or not editable counts as 0 bytes. A
        /// counted field is sized with the shown and editable masks intersected.
        /// </summary>
        int CalculateByteSizeForGridItem(GridItem itm)
        {
            TkMessagePropertyDescriptor prop = itm.PropertyDescriptor as TkMessagePropertyDescriptor;
            //Ugh...  PD's complicate this.
            if (prop == null)
            {
                return RaldaVanMethods.GetByteSize(MessageType, PackAttributes.AllAutomatic, itm.Value);
            }

            if (!RaldaVanMethods.FieldShouldBeShown(prop.Info, prop.Field) || !RaldaVanMethods.FieldShouldBeEditable(prop.Info, prop.Field))
                return 0;

            return RaldaVanMethods.GetByteSize(prop.Info.MessageType, prop.Info.ShownFieldsMask & prop.Info.EditableFieldsMask, itm.Value);
        }


        /// <summary>
        /// The public events wrap private backing delegates; each On method raises its event only
        /// when something is subscribed.
        /// </summary>
        private event EventHandler _selectedBytesChanged;
        [Description("Called whenever the SelectedBytesOffset or SelectedBytesLength fields change.")]
        [Category("Behavior")]
        public event EventHandler SelectedBytesChanged
        {
            add
            {
                _selectedBytesChanged += value;
            }
            remove
            {
                _selectedBytesChanged -= value;
            }
        }

        /// <summary>
        /// Raised on every SelectedGridItemChanged of the grid, whether or not the offset or length
        /// actually changed.
        /// </summary>
        protected void OnSelectedBytesChanged(EventArgs e)
        {
            if (_selectedBytesChanged != null)
                _selectedBytesChanged(this, e);
        }

        private event EventHandler _itemValueChanged;
        [Description("Called whenever an item's value has changed.")]
        [Category("Behavior")]        
        public event EventHandler ItemValueChanged
        {
            add
            {
                _itemValueChanged += value;
            }
            remove
            {
                _itemValueChanged -= value;
            }
        }

        protected void OnItemValueChanged(EventArgs e)
        {
            if (_itemValueChanged != null)
                _itemValueChanged(this, e);
        }

        /// <summary>
        /// Returns a new empty list, so a missing getter reports no MAC addresses.
        /// </summary>
        private static IList<TkMacAddr> NullMacGetter()
        {
            return new TkMacAddr[0];
        }
    }
}

/*
 * Shows a filterable list of message ids and maps the chosen one back to a type and subtype
 * through TekHost.TkMessageClassifierAttribute. Repopulate builds one TreeBoxItem per id in
 * MessageIDs into a cache, with titles taken from HostMessageNameGetter and the decimal or hex
 * setting. It then lists the cached items whose titles contain every word typed in the search box.
 * Search edits and the Load event call Repopulate. Toggling Hex discards the cache, rebuilds it
 * and reselects the previous message without raising SelectionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AutoPacker;
using Utilities;

namespace SharedControls {
    /// <summary>
    /// Control is used to select a Message Sequence from a tree.
    /// </summary>
    [DefaultEvent("SelectionChanged")]
    public partial class TkMessageSelector : UserControl {

        public delegate string MsgNameGetter(ushort msgId);

        /// <summary>Called whenever a new message is selected.</summary>
        [Description("Called whenever a new message is selected.")]
        public event EventHandler SelectionChanged;

        public TkMessageSelector() {
            InitializeComponent();

            MessageIDs = new List<ushort>();
        }

        /// <summary>
        /// Cache of items keyed by id. Null means Repopulate must rebuild it.
        /// </summary>
        private ListHashTable<ushort, TreeBoxItem> msgIdToTreeBoxItem;
        /// <summary>
        /// Ids in cache order. The shown list is filtered from this list, not from MessageIDs.
        /// </summary>
        private List<ushort> allMessageIDs;
        
        private MsgNameGetter msgNameGetter;
        private bool msgIDHex = false;
        /// <summary>
        /// A counter rather than a flag, so nested suppressions stack. SelectionChanged fires only
        /// when it is zero.
        /// </summary>
        private int supressSelectionChanged = 0;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Type SelectedType {
            get {
                if (treeBoxMain.SelectedIndex >= 0) {
                    TreeBoxItem curItem = (TreeBoxItem) treeBoxMain.SelectedItem;
                    // Each item's Tag holds its message id as a ushort, set when Repopulate builds
                    // the item.
                    ushort messageId = (ushort) curItem.Tag;
                    return TekHost.TkMessageClassifierAttribute.GetMessageType(messageId);
                }
                return null;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public MessageTypes SelectedSubType {
            get {
                if (treeBoxMain.SelectedIndex >= 0) {
                    TreeBoxItem curItem = (TreeBoxItem)treeBoxMain.SelectedItem;
                    ushort messageId = (ushort)curItem.Tag;
                    return TekHost.TkMessageClassifierAttribute.GetAssocType(messageId);
                }
                // Returns 0 when nothing is selected.
                return 0;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public MsgNameGetter HostMessageNameGetter {
            get {
                return msgNameGetter;
            }
            set {
                msgNameGetter = value;
            }
        }

        /// <summary>
        /// The list of message IDs to populate with.
        /// </summary>
        public List<ushort> MessageIDs { get; set; }

        public void ClearSelection() {
            txtSearch.Clear();
        }

        public void SetSearchFocus()
        {
            txtSearch.Focus();
        }

        /// <summary>
        /// Searches only the items currently listed, so an id hidden by the search text returns
        /// false even if it is in MessageIDs.
        /// </summary>
        public bool SelectMessageId(ushort msgId) {
            foreach (TreeBoxItem item in treeBoxMain.Items) {
                ushort curMsgId = (ushort) item.Tag;
                if (curMsgId == msgId) {
                    treeBoxMain.SelectedItem = item;
                    return true;
                }
            }
            return false;
        }

        public bool Select(Type type, MessageTypes subType) {
            if (type == null)
                return false;

            // The first classifier attribute whose AssocType equals subType supplies the id. A
            // type without a match returns false.
            var attribs = type.GetCustomAttributes(typeof(TekHost.TkMessageClassifierAttribute), false);
            foreach (TekHost.TkMessageClassifierAttribute tkClass in attribs) {
                if (tkClass.AssocType == subType)
                    return SelectMessageId(tkClass.MessageID);
            }
            return false;
        }

        public void Repopulate()
        {
            treeBoxMain.BeginUpdate();
            treeBoxMain.Items.Clear();

            // MessageIDs is read only when the cache is null, so ids added after the first call
            // appear only once the Hex box resets the cache.
            if (msgIdToTreeBoxItem == null) {
                msgIdToTreeBoxItem = new ListHashTable<ushort, TreeBoxItem>();
                allMessageIDs = new List<ushort>();
                foreach (ushort msgId in MessageIDs) {


                    string title = GetMessageTitle(msgId);
                    Type msgType = TekHost.TkMessageClassifierAttribute.GetMessageType(msgId);
                    // Ids that map to a message type get true for both flags passed to
                    // TreeBoxItem.
                    bool hasSubTypes = msgType != null;

                    TreeBoxItem root = new TreeBoxItem(title, msgId, hasSubTypes, hasSubTypes, 0);
                    msgIdToTreeBoxItem[msgId] = root;
                    allMessageIDs.Add(msgId);
                }
            }

            // Lower-cased words from the search box. An empty box gives one empty word, and
            // IndexOf of an empty string is 0, so every item passes.
            string[] parts = txtSearch.Text.Split(' ');
            for (int i = 0; i < parts.Length; i++)
                parts[i] = parts[i].ToLower().Trim();

            foreach (ushort msgId in allMessageIDs) {
                TreeBoxItem item = msgIdToTreeBoxItem[msgId];
                string low = ((string) item.Item).ToLower();
                bool pass = true;
                // Every word must appear in the title, in any order. With ids 7 and 12 in decimal
                // mode, the word "01" keeps only "012 - ...", since "007" lacks it.
                foreach (string part in parts) {
                    if (low.IndexOf(part) < 0) {
                        pass = false;
                        break;
                    }
                }
                if (pass)
                    treeBoxMain.Items.Add(item);
            }
            treeBoxMain.EndUpdate();
        }

        private string GetMessageTitle(ushort messageID)
        {
            string baseName = "Unknown";
            if (msgNameGetter != null)
                baseName = msgNameGetter(messageID);

            string id;
            // Hex gives four upper-case digits, so 31 becomes 0x001F. Decimal pads to at least
            // three digits: 31 becomes "031" and 1234 stays "1234".
            if (msgIDHex)
                id = string.Format("0x{0:X4}", messageID);
            else
                id = messageID.ToString().PadLeft(3, '0');
            return string.Format("{0} - {1}", id, baseName);
        }

        private void OnSelectionChanged()
        {
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            Repopulate();
        }


        private void treeBoxMain_SelectionReallyChanged(TreeBox pSender, int pOldSelection, int pNewSelection)
        {
            if (supressSelectionChanged == 0)
                OnSelectionChanged();
        }

        private void TkMessageSelector_Load(object sender, EventArgs e)
        {
            Repopulate();
            SetSearchFocus();
        }

        private void chkHex_CheckedChanged(object sender, EventArgs e) {
            // Captured before Repopulate clears the list, so the selection can be restored by type
            // and subtype afterwards.
            Type origType = SelectedType;
            MessageTypes origSubType = SelectedSubType;

            msgIDHex = chkHex.Checked;
            // Titles embed the id format, so the cached items must be rebuilt.
            msgIdToTreeBoxItem = null;
            Repopulate();

            // The counter wraps the reselect so restoring the old message does not raise
            // SelectionChanged.
            if (origType != null) {
                supressSelectionChanged++;
                Select(origType, origSubType);
                supressSelectionChanged--;
            }
        }
    }
}

/*
 * A WinForms user control for editing the rule lists of ONU ports, which are kept in a
 * SortedDictionary keyed by port. Key 0 is the EPON port and keys 1..N are UNI ports 0..N-1. The
 * embedded port map picks the port. Its SelectionChanged event, and the control's own Layout
 * event, rebuild the list box from Rules for that port. The buttons add, modify, delete, duplicate
 * and reorder rules in the shared dictionary, then rebuild the list; reorders do not raise
 * RulesChanged. Init hands the same dictionary to the port map, so both views work on one object.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Utilities;

namespace SharedControls.Panels
{
    public class OnuRuleEditor : System.Windows.Forms.UserControl
    {
        #region Components

        private Button ButtonDown;
        private Button ButtonUp;
        private Button ButtonDuplicate;
        private Button ButtonAdd;
        private Button ButtonDelete;
        private Button ButtonModify;
        private Label LabelCurrentRules;
        private ListBox ListBoxCurrentRules;
        private Graphical.OnuPortMapControl OnuPortMapMain;
        private System.Windows.Forms.Panel PanelPortMap;

        #endregion

        #region Event Declarations

        public event EventHandler RulesChanged;

        #endregion

        #region Constants and Data Members

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Count of UNI ports whose keys 1..numUniPorts are kept in Rules; change it only through
        /// NumUniPorts so the dictionary keys stay in step.
        /// </summary>
        private ushort numUniPorts = 0;
        private const ushort numEponPorts = 1;

        #endregion

        #region Constructors

        public OnuRuleEditor()
        {
            this.InitializeComponent();

            // Rules must exist before NumUniPorts is set, because UpdateNumUniPorts reads it;
            // setting 0 while the count is already 0 returns at once.
            this.Rules = new SortedDictionary<ushort, List<OnuRule>>();
            this.NumUniPorts = 0;
        }

        #endregion

        #region Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ButtonDown = new System.Windows.Forms.Button();
            this.ButtonUp = new System.Windows.Forms.Button();
            this.ButtonDuplicate = new System.Windows.Forms.Button();
            this.ButtonAdd = new System.Windows.Forms.Button();
            this.ButtonDelete = new System.Windows.Forms.Button();
            this.ButtonModify = new System.Windows.Forms.Button();
            this.LabelCurrentRules = new System.Windows.Forms.Label();
            this.ListBoxCurrentRules = new System.Windows.Forms.ListBox();
            this.PanelPortMap = new System.Windows.Forms.Panel();
            this.OnuPortMapMain = new SharedControls.Panels.Graphical.OnuPortMapControl();
            this.PanelPortMap.SuspendLayout();
            this.SuspendLayout();
            //
            // ButtonDown
            //
            this.ButtonDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonDown.Font = new System.Drawing.Font("Marlett", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.ButtonDown.Location = new System.Drawing.Point(361, 286);
            this.ButtonDown.Name = "ButtonDown";
            this.ButtonDown.Size = new System.Drawing.Size(28, 20);
            this.ButtonDown.TabIndex = 17;
            this.ButtonDown.Text = "6";
            this.ButtonDown.Click += new System.EventHandler(this.ButtonDown_Click);
            //
            // ButtonUp
            //
            this.ButtonUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonUp.Font = new System.Drawing.Font("Marlett", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.ButtonUp.Location = new System.Drawing.Point(327, 286);
            this.ButtonUp.Name = "ButtonUp";
            this.ButtonUp.Size = new System.Drawing.Size(28, 20);
            this.ButtonUp.TabIndex = 16;
            this.ButtonUp.Text = "5";
            this.ButtonUp.Click += new System.EventHandler(this.ButtonUp_Click);
            //
            // ButtonDuplicate
            //
            this.ButtonDuplicate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonDuplicate.Location = new System.Drawing.Point(246, 286);
            this.ButtonDuplicate.Name = "ButtonDuplicate";
            this.ButtonDuplicate.Size = new System.Drawing.Size(75, 20);
            this.ButtonDuplicate.TabIndex = 15;
            this.ButtonDuplicate.Text = "Duplicate";
            this.ButtonDuplicate.Click += new System.EventHandler(this.ButtonDuplicate_Click);
            //
            // ButtonAdd
            //
            this.ButtonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonAdd.Location = new System.Drawing.Point(84, 286);
            this.ButtonAdd.Name = "ButtonAdd";
            this.ButtonAdd.Size = new System.Drawing.Size(75, 20);
            this.ButtonAdd.TabIndex = 13;
            this.ButtonAdd.Text = "Add";
            this.ButtonAdd.Click += new System.EventHandler(this.ButtonAdd_Click);
            //
            // ButtonDelete
            //
            this.ButtonDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonDelete.Location = new System.Drawing.Point(165, 286);
            this.ButtonDelete.Name = "ButtonDelete";
            this.ButtonDelete.Size = new System.Drawing.Size(75, 20);
            this.ButtonDelete.TabIndex = 14;
            this.ButtonDelete.Text = "Delete";
            this.ButtonDelete.Click += new System.EventHandler(this.ButtonDelete_Click);
            //
            // ButtonModify
            //
            this.ButtonModify.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButtonModify.Location = new System.Drawing.Point(3, 286);
            this.ButtonModify.Name = "ButtonModify";
            this.ButtonModify.Size = new System.Drawing.Size(75, 20);
            this.ButtonModify.TabIndex = 12;
            this.ButtonModify.Text = "Modify";
            this.ButtonModify.Click += new System.EventHandler(this.ButtonModify_Click);
            //
            // LabelCurrentRules
            //
            this.LabelCurrentRules.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelCurrentRules.Location = new System.Drawing.Point(3, 158);
            this.LabelCurrentRules.Name = "LabelCurrentRules";
            this.LabelCurrentRules.Size = new System.Drawing.Size(252, 16);
            this.LabelCurrentRules.TabIndex = 18;
            this.LabelCurrentRules.Text = "Current Rules:";
            this.LabelCurrentRules.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // ListBoxCurrentRules
            //
            this.ListBoxCurrentRules.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ListBoxCurrentRules.HorizontalScrollbar = true;
            this.ListBoxCurrentRules.IntegralHeight = false;
            this.ListBoxCurrentRules.Location = new System.Drawing.Point(3, 177);
            this.ListBoxCurrentRules.Name = "ListBoxCurrentRules";
            this.ListBoxCurrentRules.Size = new System.Drawing.Size(386, 103);
            this.ListBoxCurrentRules.TabIndex = 19;
            this.ListBoxCurrentRules.DoubleClick += new System.EventHandler(this.ButtonModify_Click);
            //
            // PanelPortMap
            //
            this.PanelPortMap.AutoScroll = true;
            this.PanelPortMap.BackColor = System.Drawing.SystemColors.Window;
            this.PanelPortMap.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PanelPortMap.Controls.Add(this.OnuPortMapMain);
            this.PanelPortMap.Location = new System.Drawing.Point(3, 3);
            this.PanelPortMap.Name = "PanelPortMap";
            this.PanelPortMap.Size = new System.Drawing.Size(252, 152);
            this.PanelPortMap.TabIndex = 20;
            //
            // OnuPortMapMain
            //
            this.OnuPortMapMain.Location = new System.Drawing.Point(0, 0);
            this.OnuPortMapMain.Name = "OnuPortMapMain";
            this.OnuPortMapMain.Size = new System.Drawing.Size(114, 50);
            this.OnuPortMapMain.SuggestedSize = new System.Drawing.Size(0, 0);
            this.OnuPortMapMain.TabIndex = 0;
            this.OnuPortMapMain.SelectionChanged += new System.EventHandler(this.OnuPortMapMain_SelectionChanged);
            //
            // OnuRuleEditor
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.PanelPortMap);
            this.Controls.Add(this.LabelCurrentRules);
            this.Controls.Add(this.ListBoxCurrentRules);
            this.Controls.Add(this.ButtonDown);
            this.Controls.Add(this.ButtonUp);
            this.Controls.Add(this.ButtonDuplicate);
            this.Controls.Add(this.ButtonAdd);
            this.Controls.Add(this.ButtonDelete);
            this.Controls.Add(this.ButtonModify);
            this.Name = "OnuRuleEditor";
            this.Size = new System.Drawing.Size(392, 309);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.OnuRuleEditor_Layout);
            this.PanelPortMap.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Rules is assigned before NumUniPorts, so the empty lists added or the keys removed for a
        /// changed UNI count land in the caller's dictionary. Later edits here also mutate that
        /// caller-owned object.
        /// </summary>
        public void Init(SortedDictionary<ushort, List<OnuRule>> rules, ushort productCode, ushort userPorts, List<OnuFieldSelector> upFields, List<OnuFieldSelector> dnFields, OnuQueueInfo onuQueueInfo)
        {
            Rules = rules;
            ProductCode = productCode;
            NumUniPorts = userPorts;
            UpstreamFields = upFields;
            DownstreamFields = dnFields;

            this.OnuPortMapMain.OnuQueueInfo = onuQueueInfo;
            this.OnuPortMapMain.Rules = rules;

            LayoutPortMap();

        }

        /// <summary>
        /// Port 0 is the PON port and uses the downstream field list; any other key is a UNI port
        /// using the upstream list. For example, port 3 gives OnuPortTypeUNI with UpstreamFields.
        /// </summary>
        public OnuPort GetPortInfo(ushort port)
        {
            return new OnuPort
            {
                PortNum = port,
                ProductId = ProductCode,
                Type = (port == 0 ? OnuPortType.OnuPortTypePON : OnuPortType.OnuPortTypeUNI),
                Fields = (port == 0 ? DownstreamFields : UpstreamFields)
            };
        }

        /// <summary>
        /// Also wired to the list box double-click. Nothing happens unless a ListItem is selected,
        /// and the list is rebuilt and RulesChanged raised only when the dialog returns OK.
        /// </summary>
        private void ButtonModify_Click(object sender, EventArgs e)
        {
            if (ListBoxCurrentRules.SelectedItem is ListItem)
            {
                ushort port = SelectedPort;

                OnuRule rule = (ListBoxCurrentRules.SelectedItem as ListItem).Rule;

                OnuRuleEditorDialog dlg = new OnuRuleEditorDialog();
                dlg.Port = GetPortInfo(port);
                dlg.Rule = rule;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    rule = dlg.Rule;
                    this.UpdateCurrentRules();
                    OnRulesChanged();
                }
                dlg.Dispose();

                LayoutPortMap();
            }
        }



        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            ushort port = SelectedPort;

            // A port of ushort.MaxValue is skipped and no dialog opens.
            if (port < ushort.MaxValue)
            {
                // Creates the list before the dialog opens, so the Add after OK always finds a
                // key.
                if (!Rules.ContainsKey(port))
                    Rules.Add(port, new List<OnuRule>());

                OnuRuleEditorDialog dlg = new OnuRuleEditorDialog();
                dlg.Port = GetPortInfo(port);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    Rules[port].Add(dlg.Rule);
                    this.UpdateCurrentRules();
                    OnRulesChanged();
                    // The new rule is appended, so it sits at Count - 1; with 3 rules after the
                    // add, index 2 is selected.
                    this.ListBoxCurrentRules.SelectedIndex = Rules[port].Count - 1;
                }
                dlg.Dispose();

                LayoutPortMap();
            }
        }

        private void ButtonDelete_Click(object sender, EventArgs e)
        {
            ushort port = SelectedPort; ;
            int ruleIndex = this.ListBoxCurrentRules.SelectedIndex;
            // Rejects SelectedIndex -1 (no selection). Rules[port] is expected to exist, which
            // UpdateCurrentRules ensures whenever it shows this port.
            if (ruleIndex >= 0 && ruleIndex < Rules[port].Count)
            {
                Rules[port].RemoveAt(ruleIndex);
                this.UpdateCurrentRules();
                OnRulesChanged();
            }

            LayoutPortMap();
        }

        private void ButtonDuplicate_Click(object sender, EventArgs e)
        {
            ushort port = SelectedPort;
            int ruleIndex = this.ListBoxCurrentRules.SelectedIndex;
            if (ruleIndex >= 0 && ruleIndex < Rules[port].Count)
            {
                // Inserting the clone at ruleIndex shifts the original to ruleIndex + 1.
                // UpdateCurrentRules restores the old index, so the increment moves the selection
                // onto the original. With selection 1, the copy lands at 1, the original moves to
                // 2, and 2 becomes selected.
                Rules[port].Insert(ruleIndex, (OnuRule)Rules[port][ruleIndex].Clone());
                this.UpdateCurrentRules();
                OnRulesChanged();
                this.ListBoxCurrentRules.SelectedIndex++;
            }

            LayoutPortMap();
        }

        private void ButtonUp_Click(object sender, EventArgs e)
        {
            ushort port = SelectedPort;
            int ruleIndex = this.ListBoxCurrentRules.SelectedIndex;
            // Index 0 cannot move up; the selection then moves with the swapped rule.
            if (ruleIndex > 0 && ruleIndex < Rules[port].Count)
            {
                OnuRule temp = Rules[port][ruleIndex - 1];
                Rules[port][ruleIndex - 1] = Rules[port][ruleIndex];
                Rules[port][ruleIndex] = temp;
                this.UpdateCurrentRules();

                this.ListBoxCurrentRules.SelectedIndex--;
            }
        }

        private void ButtonDown_Click(object sender, EventArgs e)
        {
            ushort port = SelectedPort;
            int ruleIndex = this.ListBoxCurrentRules.SelectedIndex;
            // The upper bound is Count - 1 so the last rule cannot move down; with 4 rules, index
            // 3 is rejected.
            if (ruleIndex >= 0 && ruleIndex < Rules[port].Count - 1)
            {
                OnuRule temp = Rules[port][ruleIndex + 1];
                Rules[port][ruleIndex + 1] = Rules[port][ruleIndex];
                Rules[port][ruleIndex] = temp;
                this.UpdateCurrentRules();

                this.ListBoxCurrentRules.SelectedIndex++;
            }
        }

        private string GetPortName(ushort port)
        {
            // Undoes the +1 offset of SelectedPort: key 0 gives "EPON 0" and key 3 gives "UNI 2".
            return (port == 0 ? "EPON " + port : "UNI " + (port - 1));
        }

        private void UpdateForSelectionChanged()
        {
            this.LabelCurrentRules.Text = "Current Rules for " + GetPortName(SelectedPort) + ": ";
            this.UpdateCurrentRules();
        }

        private void LayoutPortMap()
        {
            // The width leaves room for both sides of the 3D border and a vertical scrollbar, and
            // the height is the panel's client height.
            this.OnuPortMapMain.SuggestedSize = new Size(PanelPortMap.Width - SystemInformation.Border3DSize.Width * 2 - SystemInformation.VerticalScrollBarWidth, PanelPortMap.ClientSize.Height);
            this.OnuPortMapMain.LayoutAndResize();
            this.OnuPortMapMain.Refresh();
        }

        private void OnuPortMapMain_SelectionChanged(object pSender, EventArgs e)
        {
            this.UpdateForSelectionChanged();
        }

        /// <summary>
        /// Any port shown here gets an empty list if it has no key, which the button handlers rely
        /// on. The selected index is saved before Clear and put back only if it is still in range.
        /// </summary>
        private void UpdateCurrentRules()
        {
            ushort port = SelectedPort;

            if (!Rules.ContainsKey(port))
                Rules.Add(port, new List<OnuRule>());

            OnuPort portInfo;
            int index = ListBoxCurrentRules.SelectedIndex;
            this.ListBoxCurrentRules.Items.Clear();
            foreach (OnuRule rule in Rules[port])
            {
                portInfo = GetPortInfo(port);
                this.ListBoxCurrentRules.Items.Add(new ListItem(rule, portInfo.Fields, portInfo.Type));
            }
            // An index of -1 passes and keeps the list unselected. After deleting the last of 3
            // rules at index 2, the index is not below 2, so the selection is left cleared.
            if (index < this.ListBoxCurrentRules.Items.Count)
                this.ListBoxCurrentRules.SelectedIndex = index;
        }

        private void OnRulesChanged()
        {
            if (this.RulesChanged != null)
                this.RulesChanged(this, EventArgs.Empty);
        }


        /// <summary>
        /// Growing from 2 to 4 adds keys 3 and 4 only if they are missing, so existing lists are
        /// kept. Shrinking from 4 to 2 removes keys 3 and 4 along with their rules.
        /// </summary>
        private void UpdateNumUniPorts(ushort newPortCount)
        {
            if (numUniPorts == newPortCount)
                return;

            ushort oldNumPorts = numUniPorts;
            if (oldNumPorts < newPortCount)
            {
                for (ushort i = oldNumPorts; i < newPortCount; i++)
                {
                    ushort portNum = (ushort)(i + 1);
                    if (!Rules.ContainsKey(portNum))
                        Rules.Add(portNum, new List<OnuRule>());
                }
            }
            else
            {
                for (ushort i = newPortCount; i < oldNumPorts; i++)
                {
                    Rules.Remove((ushort)(i + 1));
                }
            }

            numUniPorts = newPortCount;
            LayoutPortMap();
        }


        /// <summary>
        /// Runs on every layout pass, including resizes, so the label, rule list and port map are
        /// rebuilt each time.
        /// </summary>
        private void OnuRuleEditor_Layout(object sender, LayoutEventArgs e)
        {
            this.UpdateForSelectionChanged();
            LayoutPortMap();
        }

        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SortedDictionary<ushort, List<OnuRule>> Rules { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ushort ProductCode { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<OnuFieldSelector> UpstreamFields { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<OnuFieldSelector> DownstreamFields { get; set; }

        public ushort NumUniPorts
        {
            get
            {
                return numUniPorts;
            }
            set
            {
                this.UpdateNumUniPorts(value);
            }
        }

        /// <summary>
        /// Turns the map's (type, index) pair into a dictionary key: the PON index is used as is
        /// and a UNI index gets +1, so UNI 0 maps to key 1.
        /// </summary>
        public ushort SelectedPort
        {
            get
            {
                KeyValuePair<OnuPortType, int> port = this.OnuPortMapMain.SelectedPort;
                return (ushort)((port.Key == OnuPortType.OnuPortTypePON) ? port.Value : (port.Value + 1));
            }
        }

        #endregion

        #region ListItem

        /// <summary>
        /// Pairs a rule with its port's field list and port type, so the list box text comes from
        /// Rule.GetDescription through ToString.
        /// </summary>
        public class ListItem
        {
            private OnuRule m_rule;
            private List<OnuFieldSelector> m_fields;
            private OnuPortType m_type;

            public OnuRule Rule
            {
                get { return m_rule; }
                set { m_rule = value; }
            }

            public List<OnuFieldSelector> Fields
            {
                get { return m_fields; }
                set { m_fields = value; }
            }

            public OnuPortType PortType
            {
                get { return m_type; }
                set { m_type = value; }
            }

            public ListItem(OnuRule rule, List<OnuFieldSelector> fields, OnuPortType type)
            {
                Rule = rule;
                Fields = fields;
                PortType = type;
            }

            public override string ToString()
            {
                return Rule.GetDescription(Fields, PortType);
            }
        }

        #endregion
    }
}

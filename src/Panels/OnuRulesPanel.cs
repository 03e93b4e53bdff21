/*
 * Lets the user edit an ONU's rules port by port. The rule collection maps a port key (0 for the
 * EPON port, n + 1 for UNI port n) to an ordered list of rules, and the list box shows the list
 * for the port selected in the port map. Each button handler changes that list in place, then
 * rebuilds the list box, raises RulesChanged and lays out the port map again. Init must run before
 * any rule edit, because the handlers read Rules and Onu directly. The two check boxes only raise
 * FlagsCheckedChanged, and GetCurrentFlags reads their state.
 */
namespace SharedControls.Panels {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using SharedControls.Panels.Graphical;
	using SharedControls.Panels.Graphical.Glyph;
	using Utilities;

	public partial class OnuRulesPanel : UserControl {
		private const ushort NumEponPorts = 1;
		private ushort numUniPorts;

		public event EventHandler RulesChanged;
		public event EventHandler ApplyFlagsClicked;
		public event EventHandler FlagsCheckedChanged;

		[Browsable(false)]
		public IOnuRuleCollection Rules {
			get; set;
		}

		[Browsable(false)]
		public IOnuInfo Onu {
			get; set;
		}

		public Type RuleType {
			get; set;
		}

		public Type ClauseType {
			get; set;
		}

		public bool MessageFlagsVisible {
			get {return panelFlags.Visible;}
			set {panelFlags.Visible = value;}
		}

		[Browsable(false)]
		public ushort NumUniPorts {
			get {
				return numUniPorts;
			}

			set {
				UpdateNumUniPorts(value);
			}
		}

		[Browsable(false)]
		public ushort SelectedPort {
			get {
				var pair = OnuPortMapMain.SelectedPort;
				// EPON ports keep their index and UNI port n becomes n + 1, so UNI 2 maps to key
				// 3. GetPortName turns the key back into a name.
				return (ushort)(pair.Key == PortType.Epon ? pair.Value : pair.Value + 1);
			}
		}

		public OnuRulesPanel() {
			InitializeComponent();
			Rules = null;
			// Does nothing here: numUniPorts already starts at 0, so UpdateNumUniPorts returns
			// early and never touches the null Rules.
			NumUniPorts = 0;
		}

		public void Init(IOnuRuleCollection rules, IOnuInfo onu, IOnuQueueInfo onuQueueInfo) {
			// Rules must be set before NumUniPorts, because that setter adds or removes the UNI
			// port entries in it.
			Rules = rules;
			Onu = onu;
			NumUniPorts = onu.NumUserPorts;
			OnuPortMapMain.OnuQueueInfo = onuQueueInfo;
			OnuPortMapMain.Rules = rules;
			LayoutPortMap();
		}

		#region Button Events
		private void ButtonModify_Click(object sender, EventArgs e) {
			if (ClauseType == null) {
				MessageBox.Show("No Type defined for clauses", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// The list box's double-click also reaches this handler. It does nothing unless a rule
			// entry is selected.
			if (ListBoxCurrentRules.SelectedItem is NamedObject<IOnuRule>) {
				var port = SelectedPort;
				var rule = (ListBoxCurrentRules.SelectedItem as NamedObject<IOnuRule>).Object;

				var editor = new OnuRuleEditorDialog(RuleType, ClauseType);
				editor.Port = Onu.Ports[port];
				editor.Rule = rule;

				if (editor.ShowDialog() == DialogResult.OK) {
					rule = editor.Rule;
					UpdateCurrentRules();
					OnRulesChanged();
				}
				editor.Dispose();

				LayoutPortMap();
			}
		}

		private void ButtonAdd_Click(object sender, EventArgs e) {
			if (RuleType == null) {
				MessageBox.Show("No Type defined for rules", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			var port = SelectedPort;
			if (port < ushort.MaxValue) {
				// Makes sure the port has a list before the new rule is appended to it.
				if (!Rules.ContainsKey(port)) {
					Rules.Add(port, new List<IOnuRule>());
				}

				var editor = new OnuRuleEditorDialog(RuleType, ClauseType);
				editor.Port = Onu.Ports[port];

				if (editor.ShowDialog() == DialogResult.OK) {
					Rules[port].Add(editor.Rule);
					UpdateCurrentRules();
					OnRulesChanged();
					// Runs after the list box is rebuilt, so that the new last entry exists and
					// can be selected.
					ListBoxCurrentRules.SelectedIndex = Rules[port].Count - 1;
				}
				editor.Dispose();

				LayoutPortMap();
			}
		}

		private void ButtonDelete_Click(object sender, EventArgs e) {
			var port = SelectedPort;
			int index = ListBoxCurrentRules.SelectedIndex;
			// UpdateCurrentRules keeps the old selection index only while it is still in range.
			// Deleting index 2 of three rules therefore leaves nothing selected.
			if (index >= 0 && index < Rules[port].Count) {
				Rules[port].RemoveAt(index);
				UpdateCurrentRules();
				OnRulesChanged();
			}

			LayoutPortMap();
		}

		private void ButtonDuplicate_Click(object sender, EventArgs e) {
			var port = SelectedPort;
			int index = ListBoxCurrentRules.SelectedIndex;
			if (index >= 0 && index < Rules[port].Count) {
				// The clone is inserted at index, pushing the original to index + 1, and the
				// selection then moves there.
				Rules[port].Insert(index, (IOnuRule)Rules[port][index].Clone());
				UpdateCurrentRules();
				OnRulesChanged();
				ListBoxCurrentRules.SelectedIndex++;
			}

			LayoutPortMap();
		}

		private void ButtonUp_Click(object sender, EventArgs e) {
			var port = SelectedPort;
			int index = ListBoxCurrentRules.SelectedIndex;

			// index must be above 0 so that a previous rule exists to swap with. The selection
			// then follows the moved rule.
			if (index > 0 && index < Rules[port].Count) {
				IOnuRule temp = Rules[port][index - 1];
				Rules[port][index - 1] = Rules[port][index];
				Rules[port][index] = temp;
				UpdateCurrentRules();
				OnRulesChanged();
				ListBoxCurrentRules.SelectedIndex--;
			}
		}

		private void ButtonDown_Click(object sender, EventArgs e) {
			var port = SelectedPort;
			int index = ListBoxCurrentRules.SelectedIndex;

			// The upper bound of Count - 1 ensures a next rule exists to swap with. The selection
			// follows the moved rule.
			if (index >= 0 && index < Rules[port].Count - 1) {
				IOnuRule temp = Rules[port][index + 1];
				Rules[port][index + 1] = Rules[port][index];
				Rules[port][index] = temp;
				UpdateCurrentRules();
				OnRulesChanged();
				ListBoxCurrentRules.SelectedIndex++;
			}
		}

		private static string GetPortName(ushort port) {
			return port == 0 ? "EPON 0" : "UNI " + (port - 1);
		}

		#endregion

		#region Selection Changed
		public void UpdateForSelectionChanged() {
			if (Rules != null) {
				LabelCurrentRules.Text = "Current Rules for " + GetPortName(SelectedPort) + ": ";
				UpdateCurrentRules();
			}
		}
		#endregion

		#region Transition

		public void LayoutPortMap() {
			// The width leaves room for the panel's 3D border on both sides and for a vertical
			// scroll bar.
			OnuPortMapMain.SuggestedSize = new Size(
				PanelPortMap.Width - SystemInformation.Border3DSize.Width * 2 - SystemInformation.VerticalScrollBarWidth,
				PanelPortMap.ClientSize.Height);
			OnuPortMapMain.LayoutAndResize();
			OnuPortMapMain.Refresh();
		}

		private void OnuPortMapMain_SelectionChanged(object pSender, EventArgs e) {
			UpdateForSelectionChanged();
		}

		#endregion

		#region Internal

		private void UpdateCurrentRules() {
			// The selection is saved before Items.Clear resets it. It is restored only if the
			// rebuilt list is long enough to hold it.
			int index = ListBoxCurrentRules.SelectedIndex;
			ListBoxCurrentRules.Items.Clear();

			if (Rules == null) {
				return;
			}

			ushort port = SelectedPort;
			// Creates an empty list for a port that has no entry, so the loop below and the button
			// handlers can index it.
			if (!Rules.ContainsKey(port)) {
				Rules.Add(port, new List<IOnuRule>());
			}

			ListBoxCurrentRules.BeginUpdate();
			foreach (IOnuRule r in Rules[port]) {
				IOnuPortInfo p = Onu.Ports[port];
				ListBoxCurrentRules.Items.Add(new NamedObject<IOnuRule>(r, r.ToString(p)));
			}

			if (index < ListBoxCurrentRules.Items.Count) {
				ListBoxCurrentRules.SelectedIndex = index;
			}

			ListBoxCurrentRules.EndUpdate();
		}

		private void OnRulesChanged() {
			if (RulesChanged != null) {
				RulesChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Growing adds empty lists for the new UNI keys, and shrinking drops those keys with their
		/// rules. For example, going from 2 to 4 adds keys 3 and 4, and going from 4 to 1 removes
		/// keys 2, 3 and 4. Rules must be non-null whenever the count actually changes.
		/// </summary>
		private void UpdateNumUniPorts(ushort newPortCount) {
			if (numUniPorts == newPortCount) {
				return;
			}

			ushort oldCount = numUniPorts;
			if (oldCount < newPortCount) {
				for (ushort i = oldCount; i < newPortCount; ++i) {
					var port = (ushort)(i + 1);
					if (!Rules.ContainsKey(port)) {
						Rules.Add(port, new List<IOnuRule>());
					}
				}
			} else {
				for (ushort i = newPortCount; i < oldCount; ++i) {
					Rules.Remove((ushort)(i + 1));
				}
			}

			numUniPorts = newPortCount;
			LayoutPortMap();
		}

		#endregion

		#region Callbacks

		/// <summary>
		/// Runs on every layout pass of the control and refreshes both the rule list and the port
		/// map.
		/// </summary>
		private void OnuRuleEditor_Layout(object sender, LayoutEventArgs e) {
			UpdateForSelectionChanged();
			LayoutPortMap();
		}

		#endregion

		#region Message Flags

		private void ButtonApplyFlags_Click(object pSender, EventArgs e) {
			if (ApplyFlagsClicked != null) {
				ApplyFlagsClicked(this, EventArgs.Empty);
			}
		}

		private void CheckBoxFlags_CheckedChanged(object sender, EventArgs e) {
			if (FlagsCheckedChanged != null) {
				FlagsCheckedChanged(this, EventArgs.Empty);
			}
		}

		public int GetCurrentFlags() {
			// Bit 1 means stop traffic and bit 2 means resume traffic, so both boxes checked gives
			// 3.
			int r = 0;
			if (CheckBoxStopTraffic.Checked) {
				r |= 1;
			}

			if (CheckBoxResumeTraffic.Checked) {
				r |= 2;
			}

			return r;
		}

		#endregion
	}
}

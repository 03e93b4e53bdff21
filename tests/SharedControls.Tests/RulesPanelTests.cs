/*
 * Tests the ONU rules panel and the rule editor dialog with the sample rules and a three-port ONU,
 * plus the older OnuRule and OnuQueueInfo model. The panel test steps through add, modify,
 * duplicate, move and delete on the selected port's list. After each step it checks both the list
 * box text and the shared RuleCollection. The dialog tests load a rule, check the actions and
 * destination controls offered on an EPON or UNI port, and check what OK writes back into the
 * rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SharedControls.Panels;
using Xunit;

namespace SharedControls.Tests
{
	public class RulesPanelTests
	{
		static List<IOnuFieldSelector> Fields()
		{
			// Two selectors, so FieldSelect 0 is VID and 1 is EtherType.
			return new List<IOnuFieldSelector> { new FieldSelector { Name = "VID" }, new FieldSelector { Name = "EtherType" } };
		}

		static OnuInfo Onu(ushort product)
		{
			// Port 0 is the EPON port and ports 1 and 2 are user ports; each port refers back to
			// this ONU.
			var onu = new OnuInfo { ProductId = product, Ports = new List<IOnuPortInfo>() };
			onu.Ports.Add(new PortInfo { Onu = onu, PortNum = 0, PortType = PortType.Epon, Fields = Fields() });
			onu.Ports.Add(new PortInfo { Onu = onu, PortNum = 1, PortType = PortType.User, Fields = Fields() });
			onu.Ports.Add(new PortInfo { Onu = onu, PortNum = 2, PortType = PortType.User, Fields = Fields() });
			return onu;
		}

		static void ChooseAction(OnuRuleEditorDialog dialog, string name)
		{
			var actions = Ui.Get<ComboBox>(dialog, "ComboBoxAction");
			// Chooses by display text; a name not in the list gives index −1, which clears the
			// selection.
			actions.SelectedIndex = actions.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(name);
		}

		static string[] Shown(OnuRulesPanel panel)
		{
			return Ui.Get<ListBox>(panel, "ListBoxCurrentRules").Items.Cast<object>().Select(i => i.ToString()).ToArray();
		}

		[Fact]
		public void RulesPanelAddsModifiesAndReordersTheSelectedPortsRules()
		{
			var rules = PortMapTests.SampleRules();
			// RuleType and ClauseType let the panel create Rule and Clause objects for new rules.
			var panel = new OnuRulesPanel { RuleType = typeof(Rule), ClauseType = typeof(Clause) };
			int changes = 0;
			panel.RulesChanged += (s, e) => changes++;
			panel.Init(rules, Onu(0x3714), PortMapTests.SampleQueues());
			using (Ui.Host(panel, 560, 420))
			{
				panel.UpdateForSelectionChanged();
				var list = Ui.Get<ListBox>(panel, "ListBoxCurrentRules");
				// Port 1, the first user port, is selected, so the list shows rules[1].
				Assert.Equal(1, panel.SelectedPort);
				Assert.Equal(new[] { "<pri 00> do (Set Destination to [Link 1, Q 2])", "<pri 00> do (Set Destination to [Link 1, Q 2] and Forward)" }, Shown(panel));

				Ui.Answer<OnuRuleEditorDialog>(Ui.Get<Button>(panel, "ButtonAdd").PerformClick, d =>
				{
					ChooseAction(d, "Discard");
					Ui.Get<ComboBox>(d, "ComboBoxPri").SelectedIndex = 5;
					Ui.Get<Button>(d, "ButtonOk").PerformClick();
				});
				Assert.Equal("<pri 05> do (Discard)", Shown(panel).Last());
				// The added rule is appended and selected.
				Assert.Equal(2, list.SelectedIndex);
				Assert.Equal(1, changes);

				list.SelectedIndex = 0;
				Ui.Answer<OnuRuleEditorDialog>(Ui.Get<Button>(panel, "ButtonModify").PerformClick, d =>
				{
					Ui.Get<CheckBox>(d, "CheckBoxVolatile").Checked = true;
					Ui.Get<Button>(d, "ButtonOk").PerformClick();
				});
				Assert.EndsWith("<volatile>", Shown(panel)[0]);

				Ui.Get<Button>(panel, "ButtonDuplicate").PerformClick();
				// Duplicating rule 0 inserts the copy after it and selects it: SetDestination, its
				// copy, SetDestinationForward, Discard.
				Assert.Equal(4, rules[1].Count);
				Assert.Equal(1, list.SelectedIndex);
				Ui.Get<Button>(panel, "ButtonDown").PerformClick();
				Assert.Equal(2, list.SelectedIndex);
				// Moving the copy down swaps it with SetDestinationForward, which rises to index
				// 1.
				Assert.Equal(OnuRuleAction.SetDestinationForward, rules[1][1].Action);
				Ui.Get<Button>(panel, "ButtonUp").PerformClick();
				Assert.Equal(1, list.SelectedIndex);
				Assert.Equal(OnuRuleAction.SetDestinationForward, rules[1][2].Action);
				// Add, modify, duplicate, down and up each raised one change.
				Assert.Equal(5, changes);
				Ui.Get<Button>(panel, "ButtonDelete").PerformClick();
				Assert.Equal(3, rules[1].Count);
				Assert.Equal(6, changes);

				panel.NumUniPorts = 3;
				// Raising the UNI count to 3 adds a key for port 3.
				Assert.True(rules.ContainsKey(3));
				panel.NumUniPorts = 1;
				// Dropping the count to 1 removes keys 2 and 3.
				Assert.False(rules.ContainsKey(2) || rules.ContainsKey(3));
			}
		}

		[Fact]
		public void RulesPanelFlagsAndMissingTypes()
		{
			var panel = new OnuRulesPanel();
			panel.Init(PortMapTests.SampleRules(), Onu(0x3714), PortMapTests.SampleQueues());
			using (Ui.Host(panel, 560, 420))
			{
				int flagChanges = 0, applied = 0;
				panel.FlagsCheckedChanged += (s, e) => flagChanges++;
				panel.ApplyFlagsClicked += (s, e) => applied++;
				Ui.Get<CheckBox>(panel, "CheckBoxStopTraffic").Checked = true;
				// Stop traffic is bit 0 (1) and resume traffic is bit 1 (2); both together give 3.
				Assert.Equal(1, panel.GetCurrentFlags());
				Ui.Get<CheckBox>(panel, "CheckBoxResumeTraffic").Checked = true;
				Assert.Equal(3, panel.GetCurrentFlags());
				Ui.Get<CheckBox>(panel, "CheckBoxStopTraffic").Checked = false;
				Assert.Equal(2, panel.GetCurrentFlags());
				Ui.Get<Button>(panel, "ButtonApplyFlags").PerformClick();
				// Each of the three check changes raised an event, and the apply button raised its
				// own once.
				Assert.Equal(3, flagChanges);
				Assert.Equal(1, applied);

				string error = null;
				// With no rule type set, Add shows an error form instead of the dialog and leaves
				// the list at 2 rules.
				Ui.Answer<Form>(Ui.Get<Button>(panel, "ButtonAdd").PerformClick, f => { error = f.Text; f.Close(); });
				Assert.Equal("Error", error);
				Assert.Equal(2, panel.Rules[1].Count);
			}
		}

		[Fact]
		public void RuleDialogEditsTheRuleForItsPort()
		{
			var onu = Onu(0x3713);
			var rule = new Rule(OnuRuleAction.SetDestination, 0x0203) { Precedence = 3 };
			rule.Clauses.Add(new Clause { FieldSelect = 0, Operator = FilterOperator.EqualTo, MatchValue = 7 });
			using (var dialog = new OnuRuleEditorDialog(typeof(Rule), typeof(Clause)) { Port = onu.Ports[0], Rule = rule })
			{
				Assert.NotNull(dialog.Icon);
				dialog.Show();
				Application.DoEvents();
				var actions = Ui.Get<ComboBox>(dialog, "ComboBoxAction").Items.Cast<object>().Select(i => i.ToString()).ToList();
				Assert.Contains("Set Destination", actions);
				// Product 0x3713 on the EPON port doesn't offer Add VLAN Tag, and no Reserved
				// action is listed.
				Assert.DoesNotContain("Add VLAN Tag", actions);
				Assert.DoesNotContain("Reserved", actions);
				// 16 precedence choices.
				Assert.Equal(16, Ui.Get<ComboBox>(dialog, "ComboBoxPri").Items.Count);
				Assert.True(Ui.Get<Panel>(dialog, "PanelDestination").Visible);
				Assert.Equal("UNI Port:", Ui.Get<Label>(dialog, "LabelQueueGroup").Text);
				// On the EPON side 0x0203 loads as UNI port 1, queue 3, so the high byte is the
				// port plus one.
				Assert.Equal(1, Ui.Get<SpinnerWithUnits>(dialog, "SpinnerQueueGroup").Value);
				Assert.Equal(3, Ui.Get<SpinnerWithUnits>(dialog, "SpinnerQueue").Value);

				Ui.Get<ComboBox>(dialog, "ComboBoxField").SelectedIndex = 1;
				Ui.Get<SpinnerWithUnits>(dialog, "SpinnerValue").Value = 0x800;
				Ui.Get<Button>(dialog, "ButtonAdd").PerformClick();
				var clauses = Ui.Get<ListView>(dialog, "ListViewMain");
				// The new clause goes after the existing one.
				Assert.Equal(new[] { "VID", "EtherType" }, clauses.Items.Cast<ListViewItem>().Select(i => i.Text));
				clauses.Items[1].Selected = true;
				Ui.Get<Button>(dialog, "ButtonUp").PerformClick();
				Assert.Equal("EtherType", clauses.Items[0].Text);
				clauses.Items[0].Selected = false;
				clauses.Items[1].Selected = true;
				// VID, now second, is deleted, leaving the EtherType clause.
				Ui.Get<Button>(dialog, "ButtonDelete").PerformClick();
				Assert.Equal(1, clauses.Items.Count);

				Ui.Get<SpinnerWithUnits>(dialog, "SpinnerQueueGroup").Value = 0;
				Ui.Get<ComboBox>(dialog, "ComboBoxPri").SelectedIndex = 9;
				Ui.Get<CheckBox>(dialog, "CheckBoxVolatile").Checked = true;
				Ui.Get<Button>(dialog, "ButtonOk").PerformClick();
				// UNI port 0 and queue 3 pack back as (0 + 1) × 256 + 3 = 0x0103.
				Assert.Equal(0x0103, rule.ActionParameter);
				Assert.Equal(9, rule.Precedence);
				Assert.Equal(OnuRuleFlags.Volatile, rule.Flags);
				Assert.Equal(0x800ul, rule.Clauses.Single().MatchValue);

				ChooseAction(dialog, "Replace Tag Set VID");
				Assert.False(Ui.Get<Panel>(dialog, "PanelDestination").Visible);
				Assert.Equal("VID:", Ui.Get<Label>(dialog, "LabelSingleVal").Text);
				Ui.Get<SpinnerWithUnits>(dialog, "SpinnerSingleVal").Value = 100;
				// The dialog stays usable after OK. A single-value action hides the destination
				// panel and writes 100 as the parameter.
				Ui.Get<Button>(dialog, "ButtonOk").PerformClick();
				Assert.Equal(OnuRuleAction.DeleteTagAddTagSetVid, rule.Action);
				Assert.Equal(100, rule.ActionParameter);
			}

			var uniRule = new Rule(OnuRuleAction.SetDestination, 0x0102);
			using (var dialog = new OnuRuleEditorDialog(typeof(Rule), typeof(Clause)) { Port = onu.Ports[1], Rule = uniRule })
			{
				dialog.Show();
				Application.DoEvents();
				Assert.Equal("Link Idx:", Ui.Get<Label>(dialog, "LabelQueueGroup").Text);
				// On a UNI port the high byte is the link index itself: 0x0102 loads as link 1,
				// queue 2.
				Assert.Equal(1, Ui.Get<SpinnerWithUnits>(dialog, "SpinnerQueueGroup").Value);
				Assert.Equal(2, Ui.Get<SpinnerWithUnits>(dialog, "SpinnerQueue").Value);
				// The UNI port offers Add VLAN Tag for the same product.
				Assert.Contains("Add VLAN Tag", Ui.Get<ComboBox>(dialog, "ComboBoxAction").Items.Cast<object>().Select(i => i.ToString()));
			}

			var notOffered = new Rule(OnuRuleAction.AddVlanTag, 5);
			using (var dialog = new OnuRuleEditorDialog(typeof(Rule), typeof(Clause)) { Port = onu.Ports[0], Rule = notOffered })
			{
				dialog.Show();
				Application.DoEvents();
				// An action the port doesn't offer leaves the combo box empty. OK then keeps the
				// rule's action and parameter and still takes the new precedence.
				Assert.Null(Ui.Get<ComboBox>(dialog, "ComboBoxAction").SelectedItem);
				Ui.Get<ComboBox>(dialog, "ComboBoxPri").SelectedIndex = 4;
				Ui.Get<Button>(dialog, "ButtonOk").PerformClick();
				Assert.Equal(OnuRuleAction.AddVlanTag, notOffered.Action);
				Assert.Equal(4, notOffered.Precedence);
				Assert.Equal(5, notOffered.ActionParameter);
			}
		}

		[Fact]
		public void OlderRuleModel()
		{
			var fields = new List<OnuFieldSelector> { new OnuFieldSelector("VID", 1, 2, 3, 4, 12) };
			var rule = new OnuRule { ActionType = OnuRule.Action.SetDestination, ActionParameter = 0x0203, Precedence = 3 };
			rule.Clauses.Add(new OnuRule.Clause { FieldSelect = 0, Operator = FilterOperator.EqualTo, MatchValue = 255 });
			// The older model chooses the destination reading by port type: UTOPIA reads 0x0203 as
			// UNI port 1, and 802.1D reads it as link 2.
			Assert.Equal("<pri 03> do (Set Destination to [UNI port 1, Q 3]) if (VID == 0xFF)", rule.GetDescription(fields, OnuPortType.UTOPIA));
			Assert.Equal("<pri 03> do (Set Destination to [Link 2, Q 3]) if (VID == 0xFF)", rule.GetDescription(fields, OnuPortType.Type_802_1D));
			var copy = (OnuRule)rule.Clone();
			copy.Clauses[0].MatchValue = 1;
			// Clone copies the clauses, so the copy's edit leaves the original at 255.
			Assert.Equal(255ul, rule.Clauses[0].MatchValue);
			Assert.True(OnuRule.IsSupported(1, 0x3784, OnuRule.Action.SetCos));
			Assert.False(OnuRule.IsSupported(1, 0x3714, OnuRule.Action.SetCos));
			Assert.False(OnuRule.IsSupported(0, 0x3788, OnuRule.Action.SetDestinationForward));

			Assert.True(fields[0].IsProper);
			Assert.False(new OnuFieldSelector("x", 0, 0, 0, 28, 8).IsProper);

			var queues = new OnuQueueInfo(0x3714, 2);
			queues.Links.Add(new List<byte> { 10, 6 });
			queues.Ports[1].Add(20);
			// Usage is counted after adding one two-queue link and one queue on port 1, giving 2
			// upstream queues in use.
			Assert.Equal(64u, queues.GetUpstreamBufferUsed());
			Assert.Equal(2u, queues.GetUpQueuesUsed());
			Assert.Equal(15u, queues.GetUpQueuesAvailable());
			Assert.Equal(15u, queues.GetDownQueuesAvailable());
			Assert.Equal(4 * 256 - 64 - 72, queues.GetMaxRemainingUpstreamBuffer());
			Assert.Equal((6 - 1) * 256 - 80 - 32, queues.GetMaxRemainingDownstreamBuffer());
			// A one-port 0x3711 model has no upstream buffer left even with no queues.
			Assert.Equal(0, new OnuQueueInfo(0x3711, 1).GetMaxRemainingUpstreamBuffer());
			Assert.Equal(248, new OnuQueueInfo(0x3714, 2).FloodingQueueSize);
		}
	}
}

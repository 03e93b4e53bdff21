/*
 * Exercises the shared spinner and enum-flag controls through their public properties and events.
 * The Ui helpers reach their private child controls. Each test sets properties, drives one child
 * the way a user would, then checks the value, event count or layout the control reports.
 * SpinnerWithUnits is tested alone and inside MultiSpinnerControl, followed by
 * ParameterizedControl, EnumBitmapSelector and both forms of EnumBitmapControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Utilities;
using Xunit;

namespace SharedControls.Tests
{
	public class SpinnerAndEnumTests
	{
		[Flags]
		public enum Opt { None = 0, A = 1, B = 2, C = 4, D = 8 }
		[Flags]
		public enum Wide : ulong { None = 0, Low = 1, High = 1UL << 40 }

		/// <summary>
		/// Returns the direct child check boxes in their Controls order, which the tests take as
		/// display order.
		/// </summary>
		static List<CheckBox> Boxes(Control c)
		{
			return c.Controls.OfType<CheckBox>().ToList();
		}

		[Fact]
		public void SpinnerWithUnitsKeepsItsRangeAndLabel()
		{
			var spin = new SpinnerWithUnits { Maximum = 50000, Minimum = 10, Increment = 5 };
			int changes = 0;
			spin.ValueChanged += (s, e) => changes++;
			// 100000 is above Maximum, so the value is expected to clamp to 50000. Below, 0 clamps
			// up to Minimum 10.
			spin.Value = 100000;
			Assert.Equal(50000, spin.Value);
			spin.Value = 0;
			Assert.Equal(10, spin.Value);
			var upDown = Ui.Get<FixedNumericUpDown>(spin, "NumericUpDownMain");
			// One up step adds Increment 5 to 10, giving 15.
			upDown.UpButton();
			Assert.Equal(15, spin.Value);
			Assert.True(changes >= 3);

			spin.Multiplier = 0.25m;
			spin.UnitsLabel = "= $total:2 mA";
			// The value 15 times Multiplier 0.25 gives 3.75, and $total:2 is expected to print it
			// with two decimals.
			Assert.Equal("= 3.75 mA", Ui.Get<Label>(spin, "LabelUnits").Text);
			spin.ThousandsSeparator = true;
			spin.Value = 12345;
			Assert.Equal("12,345", upDown.Text);
			spin.ThousandsSeparator = false;
			spin.Hexadecimal = true;
			spin.Value = 26;
			Assert.Equal("1A", upDown.Text);
			// ulong.MaxValue fits exactly in decimal, so it shows as sixteen hex digits.
			spin.Maximum = ulong.MaxValue;
			spin.Value = ulong.MaxValue;
			Assert.Equal("FFFFFFFFFFFFFFFF", upDown.Text);
			upDown.Text = "FFFFFFFFFFFFFFFE";
			// Validation is run directly so the typed hex is parsed back into Value.
			// FFFFFFFFFFFFFFFE is ulong.MaxValue minus one.
			Ui.Call(upDown, "ValidateEditText");
			Assert.Equal((decimal)(ulong.MaxValue - 1), spin.Value);
			// The first localizable value is expected to become the units label.
			spin.LocalizableValues = new[] { "units" };
			Assert.Equal("units", spin.UnitsLabel);
		}

		[Fact]
		public void MultiSpinnerControlBuildsOneLabelledSpinnerPerValue()
		{
			var multi = new MultiSpinnerControl { Width = 300, Maximum = 1000 };
			multi.Values = new decimal[] { 1, 2, 3 };
			multi.Labels = new[] { "a", "b", "c" };
			int changes = 0;
			multi.ValuesChanged += (s, e) => changes++;
			var spins = multi.Controls.OfType<SpinnerWithUnits>().ToList();
			Assert.Equal(new[] { "a", "b", "c" }, multi.Controls.OfType<Label>().Select(l => l.Text));
			// Editing one inner spinner should raise ValuesChanged once and update only the second
			// entry.
			Ui.Get<FixedNumericUpDown>(spins[1], "NumericUpDownMain").Value = 7;
			Assert.Equal(1, changes);
			Assert.Equal(new decimal[] { 1, 7, 3 }, multi.Values);

			// Raising Minimum to 5 clamps 1 and 3 up to 5 and leaves 7, giving { 5, 7, 5 }. Each
			// shared setting is expected to reach every inner spinner.
			multi.Minimum = 5;
			multi.Hexadecimal = true;
			multi.Multiplier = 2;
			multi.UnitsLabel = "$total:0 B";
			Assert.All(spins, s => Assert.True(s.Minimum == 5 && s.Hexadecimal && s.Multiplier == 2 && s.UnitsLabel == "$total:0 B"));
			Assert.Equal(new decimal[] { 5, 7, 5 }, multi.Values);
			multi.SizeToControls();
			Assert.Equal(spins[2].Bottom, multi.Height);

			// With one value left, only one spinner and one label (two controls) remain, and
			// Labels is cut down to "a".
			multi.Values = new decimal[] { 9 };
			Assert.Equal(2, multi.Controls.Count);
			Assert.Equal("a", multi.Labels.Single());
		}

		[Fact]
		public void ParameterizedControlEditsEachKindOfParameter()
		{
			var param = new ParameterizedControl { Width = 300 };
			param.AddParam("Count", 500, 0, 1000);
			param.AddParam("Name", "abc");
			param.AddParam("Mode", new[] { "x", "y" }, true, 0);
			param.AddParam("Kind", new[] { "p", "q" }, false, 1);
			param.CreateParamControls();
			var edited = new List<int>();
			param.ParamValueChanged += (s, i) => edited.Add(i);
			// Four parameters give eight controls in label and editor pairs, so the editors sit at
			// odd indexes 1, 3, 5 and 7.
			Assert.Equal(8, param.Controls.Count);

			((NumericUpDown)param.Controls[1]).Value = 7;
			param.Controls[3].Text = "xyz";
			((RadioButton)param.Controls[5].Controls[1]).Checked = true;
			((ComboBox)param.Controls[7]).SelectedIndex = 0;
			Assert.Equal(7, param.GetParamNumber(0));
			Assert.Equal("xyz", param.GetParamString(1));
			Assert.Equal(1, param.GetParamChoice(2));
			Assert.Equal(0, param.GetParamChoice(3));
			Assert.Equal(new[] { 0, 1, 2, 3 }, edited.Distinct());
			// Asking for a string from the numeric parameter is expected to throw.
			Assert.Throws<ApplicationException>(() => param.GetParamString(0));

			param.ClearParams();
			Assert.Equal(0, param.ParamCount);
		}

		[Fact]
		public void EnumBitmapSelectorFollowsItsGetters()
		{
			var sel = new EnumBitmapSelector { EnumType = typeof(Opt) };
			// A null name from NameGetter leaves D out, A is renamed Alpha, and None never gets a
			// box.
			sel.NameGetter = v => (Opt)v == Opt.D ? null : (Opt)v == Opt.A ? "Alpha" : v.ToString();
			sel.DependencyGetter = v => (Opt)v == Opt.B ? new object[] { Opt.A } : null;
			sel.NegativeDependencyGetter = v => (Opt)v == Opt.C ? new object[] { Opt.A } : null;
			sel.Populate(true);
			var boxes = Boxes(sel);
			Assert.Equal(new[] { "Alpha", "B", "C" }, boxes.Select(b => b.Text));
			Assert.Equal(48, sel.Height);

			int changes = 0;
			sel.ValueChanged += (s, e) => changes++;
			// B depends on A, so it is enabled. C has A as a negative dependency, so it is
			// disabled.
			sel.Value = Opt.A | Opt.B;
			Assert.Equal(Opt.A | Opt.B, sel.Value);
			Assert.True(boxes[1].Enabled);
			Assert.False(boxes[2].Enabled);

			// Unchecking A is expected to drop B as well, leaving None. Two changes are counted:
			// the Value set and this click.
			boxes[0].Checked = false;
			Assert.Equal(Opt.None, sel.Value);
			Assert.False(boxes[1].Enabled);
			Assert.True(boxes[2].Enabled);
			Assert.Equal(2, changes);

			// High is bit 40, above 32 bits, so a ulong enum must round-trip without truncation.
			var wide = new EnumBitmapSelector { EnumType = typeof(Wide) };
			wide.Populate(true);
			wide.Value = Wide.High;
			Assert.Equal(new[] { "Low", "High" }, Boxes(wide).Select(b => b.Text));
			Assert.Equal(Wide.High, wide.Value);
		}

		[Fact]
		public void EnumBitmapControlAsksForNamesAndFlagStates()
		{
			var ctl = new EnumBitmapControl<Opt>();
			ctl.NameRequested += (s, e) => { if (e.TargetValue == Opt.A) e.DisplayName = "Alpha"; };
			ctl.EnabledStateRequested += (s, e) => { if (e.TargetValue == Opt.B) e.ShouldEnable = e.IsSet(Opt.A); };
			// The comparison is reversed, so boxes run D, C, B and A, with A named Alpha by the
			// handler.
			ctl.CustomSortComparison = (x, y) => y.CompareTo(x);
			ctl.Populate(true);
			var boxes = Boxes(ctl);
			Assert.Equal(new[] { "D", "C", "B", "Alpha" }, boxes.Select(b => b.Text));

			ctl.Value = Opt.C;
			Assert.Equal(Opt.C, ctl.Value);
			// boxes[3] is Alpha. Checking it with C set is expected to turn B on too, and
			// unchecking it turns both A and B off again.
			boxes[3].Checked = true;
			Assert.Equal(Opt.A | Opt.B | Opt.C, ctl.Value);
			boxes[3].Checked = false;
			Assert.Equal(Opt.C, ctl.Value);
			// The generic form fixes its enum type, so assigning EnumType is expected to throw.
			Assert.Throws<InvalidOperationException>(() => ctl.EnumType = typeof(Opt));

			// With no getters or sort, boxes follow value order and use the enum names.
			var plain = new EnumBitmapControl { EnumType = typeof(Opt) };
			plain.Populate(true);
			plain.Value = Opt.B | Opt.D;
			Assert.Equal(new[] { "A", "B", "C", "D" }, Boxes(plain).Select(b => b.Text));
			Assert.Equal(Opt.B | Opt.D, plain.Value);
		}
	}
}

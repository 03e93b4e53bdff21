/*
 * Wraps a numeric up-down and a label that shows units, and can show a computed total in place of
 * a "$total:X" tag. Value changes pass through NumericUpDownMain_ValueChanged, which may clamp the
 * value against a linked spinner, then refreshes the label and raises ValueChanged. The Value
 * setter clamps to the range and raises the event itself when the value does not change. Unit
 * label and multiplier changes also refresh the label.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Utilities;

namespace SharedControls
{
	[DefaultProperty("UnitsLabel")]
	[DefaultEvent("ValueChanged")]
	public class SpinnerWithUnits : UserControl, ILocalizable
	{
		private Label LabelUnits;
		private Utilities.FixedNumericUpDown NumericUpDownMain;
		private Container components = null;

		private const bool HANDLE_OUT_OF_BOUNDS_NICELY = true;

		private string _units = "";
		private decimal _multiplier = 1.0m;
		private SpinnerWithUnits _lowerBound;
		private SpinnerWithUnits _upperBound;

		private bool _suspendEvents = false;
		
		protected override void SetBoundsCore(int pX, int pY, int pWidth, int pHeight, BoundsSpecified pSpecified)
		{
			// The height always follows the up-down plus one pixel, so the control cannot be
			// resized vertically.
			pHeight = this.NumericUpDownMain.Height + 1;
			base.SetBoundsCore(pX, pY, pWidth, pHeight, pSpecified);
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Whether or not a thousands separator should be shown.")]
		public bool ThousandsSeparator
		{
			get { return NumericUpDownMain.ThousandsSeparator; }
			set { NumericUpDownMain.ThousandsSeparator = value; }
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Whether or not the value should be in hexadecimal.")]
		public bool Hexadecimal
		{
			get { return NumericUpDownMain.Hexadecimal; }
			set { NumericUpDownMain.Hexadecimal = value; }
		}

		[Category("Data")]
		[DefaultValue(0)]
		[Description("The minimum value of the spinner.")]
		public decimal Minimum
		{
			get { return NumericUpDownMain.Minimum; }
			set { NumericUpDownMain.Minimum = value; }
		}

		[Category("Data")]
		[DefaultValue(100)]
		[Description("The maximum value of the spinner.")]
		public decimal Maximum
		{
			get { return NumericUpDownMain.Maximum; }
			set { NumericUpDownMain.Maximum = value; }
		}

		[Category("Data")]
		[DefaultValue(0)]
		[Description("The current value of the spinner.")]
		public decimal Value
		{
			get { return NumericUpDownMain.Value; }
			set
			{
				decimal newValue = value;
				// Clamping first keeps the up-down from throwing on an out-of-range value.
				if (newValue < Minimum) newValue = Minimum;
				if (newValue > Maximum) newValue = Maximum;
				// A change is raised by the up-down's own handler; an unchanged value is raised here.
				bool unchanged = NumericUpDownMain.Value == newValue;
				NumericUpDownMain.Value = newValue;
				if (unchanged) OnValueChanged();
			}
		}

		[Category("Data")]
		[DefaultValue(1)]
		[Description("The increment of the spinner.")]
		public decimal Increment
		{
			get { return NumericUpDownMain.Increment; }
			set { NumericUpDownMain.Increment = value; }
		}

		[Category("Appearance")]
		[DefaultValue("")]
		[Description("The label for the control. If the string \"$total:X\" is present in this label, it is replaced with (this.Value * this.Multiplier) with X decimal places.")]
		public string UnitsLabel
		{
			get { return _units; }
			set
			{
				_units = value;
				UpdateLabel();
			}
		}

		[Category("Layout")]
		[DefaultValue(120)]
		[Description("The width of the units label.")]
		public int UnitsLabelWidth
		{
			get	{ return LabelUnits.Width; }
			set { LabelUnits.Width = value; }
		}

		[Category("Data")]
		[DefaultValue(1)]
		[Description("The multiplier for when using the \"$total:X\" tag.")]
		public decimal Multiplier
		{
			get { return _multiplier; }
			set
			{
				_multiplier = value;
				UpdateLabel();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] LocalizableValues 
		{
			get {return new string[] {UnitsLabel}; }
			// Only an array of exactly one string is taken; any other length is ignored.
			set { if (value.Length == 1) UnitsLabel = value[0]; }
		}

		[Category("Action")]
		[Description("Called whenever the spinner value changes")]
		public event EventHandler ValueChanged;

		public SpinnerWithUnits() : base()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool pDisposing)
		{
			if (pDisposing && components != null) components.Dispose();
			base.Dispose(pDisposing);
		}

		private void InitializeComponent()
		{
			this.NumericUpDownMain = new Utilities.FixedNumericUpDown();
			this.LabelUnits = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMain)).BeginInit();
			this.SuspendLayout();
			// 
			// NumericUpDownMain
			// 
			this.NumericUpDownMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.NumericUpDownMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.NumericUpDownMain.Location = new System.Drawing.Point(0, 0);
			this.NumericUpDownMain.Name = "NumericUpDownMain";
			this.NumericUpDownMain.Size = new System.Drawing.Size(176, 20);
			this.NumericUpDownMain.TabIndex = 0;
			this.NumericUpDownMain.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.NumericUpDownMain.ValueChanged += new System.EventHandler(this.NumericUpDownMain_ValueChanged);
			// 
			// LabelUnits
			// 
			this.LabelUnits.Dock = System.Windows.Forms.DockStyle.Right;
			this.LabelUnits.Location = new System.Drawing.Point(176, 0);
			this.LabelUnits.Name = "LabelUnits";
			this.LabelUnits.Size = new System.Drawing.Size(120, 21);
			this.LabelUnits.TabIndex = 0;
			this.LabelUnits.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SpinnerWithUnits
			// 
			this.Controls.Add(this.NumericUpDownMain);
			this.Controls.Add(this.LabelUnits);
			this.Name = "SpinnerWithUnits";
			this.Size = new System.Drawing.Size(296, 21);
			((System.ComponentModel.ISupportInitialize)(this.NumericUpDownMain)).EndInit();
			this.ResumeLayout(false);

		}

		private void UpdateLabel()
		{
			decimal total = Value * Multiplier;
			string labelText = UnitsLabel;
			// The tag is "$total:" followed by one digit giving the decimal places. With
			// "($total:2 s)", Value 1500 and Multiplier 0.001, the label reads "(1.50 s)".
			// int.Parse throws if that character is not a digit.
			int indexPlace = labelText.IndexOf("$total:");

			if (indexPlace >= 0)
			{
				string strStart = labelText.Substring(0, indexPlace);
				int decimalPlaces = int.Parse(labelText.Substring(indexPlace + 7, 1));
				string strEnd = labelText.Substring(indexPlace + 8);

				labelText = strStart + total.ToString("f" + decimalPlaces) + strEnd;
			}

			LabelUnits.Text = labelText;
			
		}

		private void NumericUpDownMain_ValueChanged(object pSender, EventArgs e)
		{
			// Assigning Value below raises this handler again; the flag makes that inner call
			// return at once.
			if (_suspendEvents) return;
			_suspendEvents = true;
			try
			{
				// A lower bound takes precedence; the upper bound is checked only when there is no
				// lower bound.
				if (_lowerBound != null)
				{
					if (this.NumericUpDownMain.Value < _lowerBound.NumericUpDownMain.Value)
						this.NumericUpDownMain.Value = _lowerBound.NumericUpDownMain.Value;
				}
				else if (_upperBound != null)
				{
					if (this.NumericUpDownMain.Value > _upperBound.NumericUpDownMain.Value)
						this.NumericUpDownMain.Value = _upperBound.NumericUpDownMain.Value;
				}
			}
			catch (ArgumentException)
			{
				// The bound's value may lie outside this spinner's range, so the update may fail.
				// If that's the case, the update's not vital, we can ignore it.
			}
			_suspendEvents = false;

			// The label and the event run only once, after any clamping, so listeners see the
			// final value.
			UpdateLabel();
			OnValueChanged();
		}

		private void OnValueChanged()
		{
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}
	}
}

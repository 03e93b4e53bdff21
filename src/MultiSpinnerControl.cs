using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace SharedControls
{
	/// <summary>
	/// Draws a list of SpinnerWithUnits.
	/// </summary>
	[DefaultEvent("ValuesChanged")]
	public partial class MultiSpinnerControl : UserControl
	{
		#region Fields
		/// <summary>
		/// List of SpinnerWithUnits.
		/// </summary>
		private List<SpinnerWithUnits> _spins = new List<SpinnerWithUnits>();

		/// <summary>
		/// List of Labels.
		/// </summary>
		private List<Label> _lbls = new List<Label>();

		/// <summary>
		/// Width of labels.
		/// </summary>
		private int _lblWidth = 50;

		/// <summary>
		/// Y-gap between spinners.
		/// </summary>
		private int _yGap = 2;

		/// <summary>
		/// The minimum value.
		/// </summary>
		private decimal _min = 0.0M;

		/// <summary>
		/// The maximum value.
		/// </summary>
		private decimal _max = 100.0M;

		/// <summary>
		/// Use thousands separator.
		/// </summary>
		private bool _thousands = false;

		/// <summary>
		/// Use hexadecimal.
		/// </summary>
		private bool _hex = false;

		/// <summary>
		/// The multiplier for the value.
		/// </summary>
		private decimal _multiplier = 1.0M;
		
		/// <summary>
		/// The label for the spinners' units.
		/// </summary>
		private string _units = "";

		/// <summary>
		/// Width of the units label.
		/// </summary>
		private int _unitsWidth = 120;

		/// <summary>
		/// Set to true when initializing, so that no Changed events are triggered.
		/// </summary>
		private bool _suspendEvents = false;
		#endregion

		/// <summary>
		/// Gets and sets the values.
		/// </summary>
		[Category("Data")]
		[Description("The current values of the spinners.")]
		public decimal[] Values
		{
			// A new array is returned each time; changing it does not change the spinners.
			get
			{
				decimal[] vals = new decimal[this._spins.Count];
				for (int i = 0; i < this._spins.Count; i++)
				{
					vals[i] = this._spins[i].Value;
				}
				return vals;
			}
			set
			{
				// Existing labels are kept by index. Extra rows get "" labels, and a shorter array
				// drops trailing rows. A null array throws.
				string[] lbls = new string[value.Length];
				for (int i = 0; i < Math.Min(lbls.Length, this._lbls.Count); i++)
				{
					lbls[i] = this._lbls[i].Text;
				}
				for (int i = this._lbls.Count; i < lbls.Length; i++)
				{
					lbls[i] = "";
				}
				// Repopulate suppresses spinner events, so this single ValuesChanged is raised
				// even when no value actually differs.
				this.Repopulate(value, lbls);
				this.OnValuesChanged();
			}
		}

		/// <summary>
		/// Gets and sets the labels.
		/// </summary>
		[Category("Appearance")]
		[Description("The current labels of the spinners.")]
		public string[] Labels
		{
			get
			{
				string[] lbls = new string[this._lbls.Count];
				for (int i = 0; i < this._lbls.Count; i++)
				{
					lbls[i] = this._lbls[i].Text;
				}
				return lbls;
			}
			set
			{
				// ValuesChanged is raised only when the row count changes. Existing values are
				// kept by index, and added rows start at Minimum.
				bool changed = value.Length != this._lbls.Count;
				decimal[] vals = new decimal[value.Length];
				for (int i = 0; i < Math.Min(vals.Length, this._spins.Count); i++)
				{
					vals[i] = this._spins[i].Value;
				}
				for (int i = this._spins.Count; i < vals.Length; i++)
				{
					vals[i] = this._min;
				}
				this.Repopulate(vals, value);
				if (changed)
				{
					this.OnValuesChanged();
				}
			}
		}

		/// <summary>
		/// Gets and sets the LabelWidth.
		/// </summary>
		[Category("Appearance")]
		[Description("The width of all of the labels.")]
		[DefaultValue(50)]
		public int LabelWidth
		{
			get
			{
				return this._lblWidth;
			}
			set
			{
				this._lblWidth = value;
				// Row positions and widths are fixed when controls are created, so the whole list
				// is rebuilt. Values and labels are read first so they survive; no ValuesChanged
				// is raised.
				this.Repopulate(this.Values, this.Labels);
			}
		}

		/// <summary>
		/// Gets and sets YGap.
		/// </summary>
		[Category("Appearance")]
		[Description("The vertical gap between each spinner/label.")]
		[DefaultValue(2)]
		public int YGap
		{
			get
			{
				return this._yGap;
			}
			set
			{
				this._yGap = value;
				this.Repopulate(this.Values, this.Labels);
			}
		}

		/// <summary>
		/// Gets and sets ThousandsSeparator. If the value is not in hexadecimal,
		/// and this variable is set to true, the spin box will use a
		/// thousands separator.
		/// </summary>
		[Category("Appearance")]
		[Description("Whether or not a thousands separator should be shown.")]
		[DefaultValue(false)]
		public bool ThousandsSeparator
		{
			get
			{
				return this._thousands;
			}
			set
			{
				// Stored for spinners created later by Repopulate, and pushed to the existing
				// ones.
				this._thousands = value;
				foreach (SpinnerWithUnits spin in this._spins)
				{
					spin.ThousandsSeparator = value;
				}
			}
		}

		/// <summary>
		/// Gets and sets Hexadecimal.
		/// </summary>
		[Category("Appearance")]
		[Description("Whether or not the value should be in hexadecimal.")]
		[DefaultValue(false)]
		public bool Hexadecimal
		{
			get
			{
				return this._hex;
			}
			set
			{
				this._hex = value;
				foreach (SpinnerWithUnits spin in this._spins)
				{
					spin.Hexadecimal = value;
				}
			}
		}

		/// <summary>
		/// Gets and sets the minimum value.
		/// </summary>
		[Category("Data")]
		[Description("The minimum value of the spinner.")]
		[DefaultValue(0)]
		public decimal Minimum
		{
			get
			{
				return this._min;
			}
			set
			{
				this._min = value;
				foreach (SpinnerWithUnits spin in this._spins)
				{
					spin.Minimum = value;
				}
			}
		}

		/// <summary>
		/// Gets and sets the maximum value.
		/// </summary>
		[Category("Data")]
		[Description("The maximum value of the spinner.")]
		[DefaultValue(100)]
		public decimal Maximum
		{
			get
			{
				return this._max;
			}
			set
			{
				this._max = value;
				foreach (SpinnerWithUnits spin in this._spins)
				{
					spin.Maximum = value;
				}
			}
		}

		[Category("Appearance")]
		[Description("The label for the control. If the string \"$total:X\" is present in "+
			"this label, it is replaced with (this.Value * this.Multiplier) with X decimal places.")]
		[DefaultValue("")]
		public string UnitsLabel
		{
			get
			{
				return this._units;
			}
			set
			{
				// Stored for spinners created later by Repopulate, and pushed to the existing
				// ones.
				this._units = value;
				foreach (SpinnerWithUnits spin in this._spins)
				{
					spin.UnitsLabel = value;
				}
			}
		}

		/// <summary>
		/// Gets and sets the width of the units label.
		/// </summary>
		[Category("Layout")]
		[Description("The width of the units label.")]
		[DefaultValue(120)]
		public int UnitsLabelWidth
		{
			get
			{
				return this._unitsWidth;
			}
			set
			{
				this._unitsWidth = value;
				foreach (SpinnerWithUnits spin in this._spins)
				{
					spin.UnitsLabelWidth = value;
				}
			}
		}

		/// <summary>
		/// Gets and sets the multiplier for the $total: replacement.
		/// </summary>
		[Category("Data")]
		[Description("The multiplier for when using the \"$total:X\" tag.")]
		[DefaultValue(1)]
		public decimal Multiplier
		{
			get
			{
				return this._multiplier;
			}
			set
			{
				this._multiplier = value;
				foreach (SpinnerWithUnits spin in this._spins)
				{
					spin.Multiplier = value;
				}
			}
		}

		/// <summary>
		/// Constructs a new instance of MultiSpinnerControl.
		/// </summary>
		public MultiSpinnerControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Sets the height of this control to enclose all subcontrols.
		/// </summary>
		public void SizeToControls()
		{
			// With no child controls the height becomes 0.
			int maxY = 0;
			foreach (Control c in this.Controls)
			{
				if (c.Bottom > maxY)
				{
					maxY = c.Bottom;
				}
			}
			this.Height = maxY;
		}

		#region Utility

		/// <summary>
		/// Repopulates this control with new labels and values, clearing old ones.
		/// </summary>
		/// <param name="pValues">Values of control.</param>
		/// <param name="pLabels">Labels of control.</param>
		private void Repopulate(decimal[] pValues, string[] pLabels)
		{
			// Invoke blocks the calling thread until the rebuild has finished on the UI thread.
			if (this.InvokeRequired)
			{
				this.Invoke(new RepopDelegate(this.Repopulate), new object[] { pValues, pLabels });
				return;
			}

			this.SuspendLayout();
			// Set before the old controls are disposed and new ones configured. Callers raise
			// ValuesChanged themselves where needed.
			this._suspendEvents = true;
			// The old spinners and labels are disposed here, so the references cleared below must
			// not be used again.
			SharedControlCommon.SuperClear(this);
			this._spins.Clear();
			this._lbls.Clear();

			int y = 0;
			for (int i = 0; i < pValues.Length; i++)
			{
				SpinnerWithUnits spin = new SpinnerWithUnits();
				// The spinner fills from the label column to the right edge and is anchored to
				// stretch with the control. Rows advance by the spinner's actual Height, e.g. 20
				// plus YGap 2 puts rows at y 0, 22, 44.
				spin.Bounds = new System.Drawing.Rectangle(this.LabelWidth, y,
					this.Width - this.LabelWidth, 20);
				spin.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				spin.ThousandsSeparator = this.ThousandsSeparator;
				spin.Hexadecimal = this.Hexadecimal;
				spin.Minimum = this.Minimum;
				spin.Maximum = this.Maximum;
				spin.Multiplier = this.Multiplier;
				spin.UnitsLabel = this.UnitsLabel;
				spin.UnitsLabelWidth = this.UnitsLabelWidth;
				// Assigned after the range settings, so it is taken against this control's Minimum
				// and Maximum.
				spin.Value = pValues[i];
				// Attached after Value is set, so the initial value does not reach the handler.
				spin.ValueChanged += new EventHandler(this.Spinner_ValueChanged);
				Label lbl = new Label();
				lbl.Bounds = new System.Drawing.Rectangle(0, y,
					this.LabelWidth, spin.Height);
				// pLabels must be at least as long as pValues; both setters build arrays of equal
				// length.
				lbl.Text = pLabels[i];
				lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
				this.Controls.Add(spin);
				this.Controls.Add(lbl);
				this._spins.Add(spin);
				this._lbls.Add(lbl);
				y += spin.Height + this.YGap;
			}

			this._suspendEvents = false;
			this.ResumeLayout();
		}

		/// <summary>
		/// Called when any of the inner spinner's values has 
		/// changed.
		/// </summary>
		/// <param name="pSender">Sender.</param>
		/// <param name="e">Ignored.</param>
		private void Spinner_ValueChanged(object pSender, EventArgs e)
		{
			if (this._suspendEvents)
			{
				return;
			}
			this.OnValuesChanged();
		}

		/// <summary>
		/// Called when the Value of this control changes.
		/// </summary>
		private void OnValuesChanged()
		{
			if (this.ValuesChanged != null)
			{
				this.ValuesChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Called whenever the value changes.
		/// </summary>
		[Category("Action")]
		[Description("Called whenever the value changes.")]
		public event EventHandler ValuesChanged;
		#endregion

		/// <summary>
		/// Used to marshal Repopulate onto the UI thread.
		/// </summary>
		private delegate void RepopDelegate(decimal[] pValues, string[] pLabels);
	}
}

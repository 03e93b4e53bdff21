/*
 * Paints a horizontal gradient bar whose filled width shows where Current sits between Min and
 * Max, with Label centered over it and a border drawn last. Every property setter stores its value
 * and then calls SafeRefresh. SafeRefresh repaints only once a window handle exists, and moves the
 * repaint onto the control's thread when needed. The three range setters keep Min <= Current <=
 * Max by silently ignoring any value that would break that order.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace SharedControls
{
	/// Draws a progress bar in the background of a label.
	[DefaultProperty ("Label")]
	public class LabeledProgressBar : UserControl, ILocalizable
	{
		System.ComponentModel.Container components;		//Required designer variable.
		private Color _foreColorLeft = Color.Blue;
		private Color _foreColorRight = Color.Blue;
		private Color _borderColor = Color.Black;
		private float _borderWidth = 1;
		private int _min = 0;
		private int _max = 100;
		private int           _current = 0;
		private string        _text;
		
		[Description("The color at the far left of the progress bar."), Category ("Appearance")]
		public Color ForeColorLeft
		{
			get { return _foreColorLeft; }
			set { _foreColorLeft = value; SafeRefresh(); }
		}

		[Description("The color at the far right of the progress bar."), Category("Appearance")]
		public Color ForeColorRight
		{
			get { return _foreColorRight; }
			set { _foreColorRight = value; SafeRefresh(); }
		}

		[Description ("The color of the border."),
			Category("Appearance")]
		public Color BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value; SafeRefresh (); }
		}

		[Description ("The width of the border."),
			Category("Appearance"),
			DefaultValue(1)]
		public float BorderWidth
		{
			get { return _borderWidth; }
			set { _borderWidth = value; SafeRefresh (); }
		}
		
		[Description("The minimum value of the progress bar."), Category ("Data")]
		[DefaultValue(0)]
		public int Min
		{
			get { return _min; }
			// A value above Current or Max is dropped without error, so moving the whole range
			// upward needs Max raised first, then Current, then Min; e.g. going from 0..100 at 50
			// to 200..300, setting Min to 200 first is ignored.
			set { if (value <= _current && value <= _max) { _min = value; SafeRefresh (); } }
		}
		
		[Description("The maximum value of the progress bar."), Category ("Data")]
		[DefaultValue(100)]
		public int Max
		{
			get { return _max; }
			// A value below Current or Min is dropped, so lowering the range needs Min lowered
			// first, then Current, then Max.
			set { if (value >= _current && value >= _min) { _max = value; SafeRefresh (); } }
		}

		[Description("The current value of the progress bar."), Category ("Data")]
		[DefaultValue(0)]
		public int Current
		{
			get { return _current; }
			// Values outside Min..Max are ignored rather than clamped, so setting 150 while Max is
			// 100 leaves Current unchanged.
			set { if (value >= _min && value <= _max) { _current = value; SafeRefresh (); } }
		}

		[Description("The text label in the progress bar."),
		 Category("Appearance"),
		 DefaultValue("")]
		public string Label
		{
			get { return _text; }
			set { _text = value; SafeRefresh (); }
		}
		
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden), Browsable (false)]
		public string[] LocalizableValues
		{
			get { return new string[] { this.Label }; }
			// Only a one-element array is accepted, matching the getter's one-entry array; any
			// other length leaves Label as it was.
			set { if (value.Length == 1) this.Label = value [0]; }
		}
		
		public LabeledProgressBar()
		{
			// UserPaint with AllPaintingInWmPaint and DoubleBuffer lets OnPaint draw everything
			// into one buffer without a separate background erase. ResizeRedraw repaints the whole
			// bar on each resize, so the filled width follows the new size.
			this.SetStyle (ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// Clean up any resources being used.
		override protected void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			this.Name = "LabeledProgressBar";
			this.Size = new System.Drawing.Size(248, 16);
		}
		#endregion

		protected override void OnPaint (PaintEventArgs e)
		{
			Rectangle box = this.ClientRectangle;
			RectangleF inBox = new RectangleF (box.X, box.Y, box.Width, box.Height);
			using (Brush bgBrush = new SolidBrush (BackColor))
				e.Graphics.FillRectangle (bgBrush, inBox);
			
			// Nothing is filled while Current equals Min. This test also guarantees Max > Min, so
			// the division below never divides by zero.
			if (Current > Min && Current <= Max) {
				Brush pbBrush = new LinearGradientBrush (inBox, ForeColorLeft, ForeColorRight, 0f);
				// filled area percentage
				float pct = ((float)(Current - Min)) / ((float) (Max - Min));
				RectangleF pb = new RectangleF (inBox.X, inBox.Y, inBox.X + pct * inBox.Width, inBox.Height);				
				e.Graphics.FillRectangle (pbBrush, pb);
				pbBrush.Dispose ();
			}
			
			// draw label
			SizeF textSize = e.Graphics.MeasureString (this.Label, this.Font);
			// Centers the measured text; a label wider or taller than the control gets a negative
			// offset and is cut off at the edges.
			PointF textLoc = new PointF (inBox.X + (inBox.Width - textSize.Width) / 2, inBox.Y + (inBox.Height - textSize.Height) / 2);
			using (Brush textBrush = new SolidBrush (this.ForeColor))
				e.Graphics.DrawString (this.Label, this.Font, textBrush, textLoc);
			
			// draw border at end (so it doesn't get overwritten)
			using (Pen borderPen = new Pen (this.BorderColor, this.BorderWidth))
				e.Graphics.DrawRectangle (borderPen,
				                          inBox.X, inBox.Y,
				                          inBox.Width - 1, inBox.Height - 1);
		}

		private void SafeRefresh ()
		{
			if (this.IsHandleCreated && !this.IsDisposed) {
				// Invoke blocks the calling thread until the UI thread has repainted. Before the
				// handle exists no refresh is attempted, and the first paint picks up the stored
				// values.
				if (this.InvokeRequired) this.Invoke (new MethodInvoker (this.Refresh));
				else this.Refresh ();
			}
		}
	}
}

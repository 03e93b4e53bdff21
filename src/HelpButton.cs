using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using System.Drawing;

namespace SharedControls
{
	/// <summary>
	/// Shows a little question mark button which has a tooltip when clicked.
	/// </summary>
	[Designer(typeof(HelpButton.Designer))]
	[DefaultProperty("HelpText")]
	public partial class HelpButton : UserControl, ILocalizable
	{
		/// <summary>
		/// Gets and sets the main tooltip.
		/// </summary>
		[Description("Text displayed when you mouseover/click the button.")]
		[Category("Behavior")]
		public string HelpText
		{
			get
			{
				// The help text lives only in the tooltip, keyed by picBoxMain; there is no
				// separate field.
				return this.toolTipMain.GetToolTip(this.picBoxMain);
			}

			set
			{
				// An empty string is allowed; the constructor uses it as the starting text.
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				this.toolTipMain.SetToolTip(this.picBoxMain, value);
			}
		}

		/// <summary>
		/// Gets and sets the localization values of this help button.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string[] LocalizableValues
		{
			get
			{
				// The order is [title, help text], and the setter reads the same positions.
				return new string[]
				{
					this.toolTipMain.ToolTipTitle,
					this.HelpText
				};
			}
			set
			{
				// Fewer than two entries throws. Because the title is assigned first, a null
				// second entry throws after the title has already changed.
				this.toolTipMain.ToolTipTitle = value[0];
				this.HelpText = value[1];
			}
		}

		/// <summary>
		/// Displays a little question mark button which has a tooltip when clicked.
		/// </summary>
		public HelpButton()
		{
			this.InitializeComponent();
			// Image 0 is the normal image and image 1 the hover image, so imgListMain must hold at
			// least two.
			this.picBoxMain.Image = this.imgListMain.Images[0];
			this.toolTipMain.SetToolTip(this.picBoxMain, "");
		}
		
		/// <summary>
        /// Set bounds of the control among children.
        /// </summary>
        protected override void SetBoundsCore(int x, int y,
			int width, int height, BoundsSpecified specified)
		{
			// resize width and height depending on image size
			// The requested size is always replaced by the image size, so the control cannot be
			// resized. The designer's SelectionRules hides the sizing grips to match.
			width = this.imgListMain.ImageSize.Width;
			height = this.imgListMain.ImageSize.Height;
			base.SetBoundsCore(x, y, width, height, specified);
		}

		#region UI Events
		/// <summary>
		/// Called when the user's mouse leaves this control.
		/// </summary>
		/// <param name="sender">Ignored.</param>
		/// <param name="e">Ignored.</param>
		private void picBoxMain_MouseLeave(object sender, EventArgs e)
		{
			this.picBoxMain.Image = this.imgListMain.Images[0];
		}


		/// <summary>
		/// Called when the user's mouse hovers over this control.
		/// </summary>
		/// <param name="sender">Ignored.</param>
		/// <param name="e">Ignored.</param>
		private void picBoxMain_MouseEnter(object sender, EventArgs e)
		{
			// MouseLeave restores image 0.
			this.picBoxMain.Image = this.imgListMain.Images[1];

			// fix text & filter :/
			this.toolTipMain.SetToolTip(this.picBoxMain, this.toolTipMain.GetToolTip(this.picBoxMain));
		}
		#endregion

		#region Designer
		/// <summary>
		/// Holds properties for HelpButtons.
		/// </summary>
		public sealed class Designer : ControlDesigner
		{
			/// <summary>
			/// Baseline snap line, 14 pixels below the top of the control.
			/// </summary>
			const int Baseline = 14;
			const int ProperX = 2;
			const int ProperY = 2;

			/// <summary>
			/// Adds a baseline snap line.
			/// </summary>
			public override IList SnapLines
			{
				get
				{
					// The list returned by the base class is extended in place.
					IList snapLines = base.SnapLines;
					snapLines.Add(new SnapLine(SnapLineType.Baseline, Baseline));
					return snapLines;
				}
			}

			/// <summary>
			/// Removes the sizing grips, since the size follows the image.
			/// </summary>
			public override SelectionRules SelectionRules
			{
				get
				{
					return base.SelectionRules & ~SelectionRules.AllSizeable;
				}
			}
		}
		#endregion
	}
}

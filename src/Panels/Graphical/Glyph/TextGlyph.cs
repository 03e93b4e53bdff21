using System.Drawing;
using System.Windows.Forms;

namespace SharedControls.Panels.Graphical.Glyph
{
	/// <summary>
	/// A Glyph for Text.
	/// Usage example for the centering: you want some text vertically centered
	/// next to another object, so you place this Glyph right next to the other
	/// object in the parent, set HorizontalAlignment to Near and VerticalAlignment
	/// to Center.
	/// </summary>
	public class TextGlyph : Glyph
	{
		#region Fields
		/// <summary>
		/// Gets and sets the label for this TextGlyph.
		/// </summary>
		public string Text = "";

		/// <summary>
		/// Gets and sets the font for this TextGlyph.
		/// </summary>
		public Font Font = Control.DefaultFont;

		/// <summary>
		/// Gets and sets the brush for this TextGlyph.
		/// </summary>
		public Brush Brush = Brushes.Black;

		/// <summary>
		/// Gets and sets the vertical alignment in this TextGlyph.
		/// </summary>
		public StringAlignment VerticalAlignment;

		/// <summary>
		/// Gets and sets the horizontal alignment in this TextGlyph.
		/// </summary>
		public StringAlignment HorizontalAlignment;
		#endregion

		/// <summary>
		/// TextGlyph constructor.
		/// </summary>
		/// <param name="pParent">This glyph's parent.</param>
		public TextGlyph(Glyph pParent) : base(pParent) { }

		/// <summary>
		/// Draws this TextGlyph.
		/// </summary>
		/// <param name="pGraphics">Graphics object for draw target.</param>
		protected override void DrawSingle(Graphics pGraphics)
		{
			// Drawing uses the position from GetRealUpperLeft, with this glyph's own width and
			// height.
			Point upperLeft = GetRealUpperLeft();
			Rectangle bounds = new Rectangle(upperLeft.X, upperLeft.Y,
				this.Bounds.Width, this.Bounds.Height);

			// measure the text.
			Size txtSize = pGraphics.MeasureString(this.Text, this.Font).ToSize();
			
			// txtSize is truncated from the measured float size. Both alignments default to Near,
			// which means top-left placement.
			int x = 0;
			int y = 0;
			switch (this.VerticalAlignment)
			{
				case StringAlignment.Near:
					{
						// near = top
						y = bounds.Top;
						break;
					}
				// Integer division rounds the offset down. Example: bounds 20 high and text 13
				// high give y = top + 3. Text taller than the bounds gets a negative offset and
				// extends above them.
				case StringAlignment.Center:
					{
						// center = top + (height - textheight) / 2.
						y = bounds.Top + (bounds.Height - txtSize.Height) / 2;
						break;
					}
				case StringAlignment.Far:
					{
						// far = bottom - textheight.
						y = bounds.Bottom - txtSize.Height;
						break;
					}
			}
			switch (this.HorizontalAlignment)
			{
				case StringAlignment.Near:
					{
						// near = left
						x = bounds.Left;
						break;
					}
				// Text wider than the bounds overflows equally on both sides.
				case StringAlignment.Center:
					{
						// center = left + (width - element provisional width) / 2.
						x = bounds.Left + (bounds.Width - txtSize.Width) / 2;
						break;
					}
				case StringAlignment.Far:
					{
						// far = right - element provisional width.
						x = bounds.Right - txtSize.Width;
						break;
					}
			}

			// graphicize it already!
			pGraphics.DrawString(this.Text, this.Font, this.Brush, x, y);
		}

		/// <summary>
		/// Runs layout on this TextGlyph.
		/// </summary>
		public override void Layout()
		{
			// we don't really need layouting ourselves.
		}
	}
}

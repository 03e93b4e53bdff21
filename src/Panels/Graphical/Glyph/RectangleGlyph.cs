using System.Drawing;
using System.Drawing.Drawing2D;

namespace SharedControls.Panels.Graphical.Glyph
{
    /// <summary>
    /// A glyph with the form of a rectangle.  Doesn't draw
    /// its subglyphs.
    /// </summary>
    public class RectangleGlyph : Glyph
    {
        /// <summary>
        /// The radius of the circle defining the corners.
        /// If it is zero, the rectangle is drawn as a box.
        /// </summary>
        public int CornerRadius;

        /// <summary>
        /// Describes the pen used to draw the glyph's border.
        /// </summary>
        public Pen BorderPen = Pens.Black;

        /// <summary>
        /// Describes the brush used to fill the glyph.
        /// </summary>
        public Brush BgBrush = Brushes.White;

        /// <summary>
        /// Constructs a new RectangleGlyph.
        /// </summary>
        /// <param name="pParent">This glyph's parent.</param>
        public RectangleGlyph(Glyph pParent)
            : base(pParent)
        {
        }

        /// <summary>
        /// Paints the glyph.
        /// </summary>
        /// <param name="pGraphics">The grpahics device to draw on.</param>
        protected override void DrawSingle(Graphics pGraphics)
        {
            //Don't draw the glyph if it's empty.
            if (Bounds.Width <= 0 || Bounds.Height <= 0)
            {
                return;
            }

            //Find the real upper-left corner of the glyph (starting from
            //the full window's upper-left).
            Point pt = GetRealUpperLeft();

            //Now, the points in pt define the glyph's rectangular bounds.
            //Draw the rectangle (if possible with rounded corners).
            var path = new GraphicsPath();
            // The path runs clockwise from the top edge. Each straight edge is shortened by
            // CornerRadius at both ends and joined by arcs in 2*CornerRadius squares. At (10,20),
            // 100x50 with radius 8, the top edge runs from x 18 to 102 and the top-right arc uses
            // square (94,20) 16x16. With a radius of 0, no arcs are added and the edges meet at
            // the corners.
            path.AddLine(pt.X + CornerRadius, pt.Y, pt.X + Bounds.Width - CornerRadius, pt.Y);
            if (CornerRadius > 0)
            {
                // Angles are in degrees, clockwise from the x axis, so -90 starts at the top of
                // the arc's ellipse.
                path.AddArc((pt.X + Bounds.Width) - CornerRadius * 2, pt.Y, CornerRadius * 2, CornerRadius * 2, -90, 90);
            }
            path.AddLine(pt.X + Bounds.Width, pt.Y + CornerRadius, pt.X + Bounds.Width, pt.Y + Bounds.Height - CornerRadius);
            if (CornerRadius > 0)
            {
                path.AddArc(pt.X + Bounds.Width - CornerRadius * 2, pt.Y + Bounds.Height - CornerRadius * 2, CornerRadius * 2, CornerRadius * 2, 0, 90);
            }
            path.AddLine(pt.X + Bounds.Width - CornerRadius, pt.Y + Bounds.Height, pt.X + CornerRadius, pt.Y + Bounds.Height);
            if (CornerRadius > 0)
            {
                path.AddArc(pt.X, pt.Y + Bounds.Height - CornerRadius * 2, CornerRadius * 2, CornerRadius * 2, 90, 90);
            }
            path.AddLine(pt.X, pt.Y + Bounds.Height - CornerRadius, pt.X, pt.Y + CornerRadius);
            if (CornerRadius > 0)
            {
                path.AddArc(pt.X, pt.Y, CornerRadius * 2, CornerRadius * 2, 180, 90);
            }
            // This joins the last arc, or the left edge, back to the start of the top edge.
            path.CloseFigure();

            // The fill comes first so the border is drawn on top of it.
            pGraphics.FillPath(BgBrush, path);
            pGraphics.DrawPath(BorderPen, path);
            path.Dispose();
        }

        /// <summary>
        /// A rectangle glyph places no subglyphs, so nothing is done here.
        /// </summary>
        public override void Layout()
        {
        }
    }
}

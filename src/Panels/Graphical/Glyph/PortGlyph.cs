using System.Drawing;

namespace SharedControls.Panels.Graphical.Glyph
{
    /// <summary>
    /// A port box labelled "EPON" or "UNI n". Its children are the box and the label, laid out in
    /// Layout(); a selected port is filled in blue.
    /// </summary>
    public class PortGlyph : Glyph
    {
        /// <summary>
        /// The size every port is given; the diagrams' layout assumes a height of 20.
        /// </summary>
        public static Size DefaultSize = new Size(40, 20);

        private RectangleGlyph box;
        private TextGlyph label;

        /// <summary>
        /// Epon unless set, since the EPON port glyph never sets it.
        /// </summary>
        public PortType PortType = PortType.Epon;

        public int PortNumber;

        /// <summary>
        /// Shown after the next Layout().
        /// </summary>
        public bool Selected;

        public PortGlyph(Glyph pParent)
            : base(pParent)
        {
            box = new RectangleGlyph(this);
            box.CornerRadius = 3;
            label = new TextGlyph(this);
            label.HorizontalAlignment = StringAlignment.Center;
            label.VerticalAlignment = StringAlignment.Center;
            Children.Add(box);
            Children.Add(label);
        }

        protected override void DrawSingle(Graphics pGraphics)
        {
        }

        public override void Layout()
        {
            Rectangle inside = new Rectangle(0, 0, Bounds.Width - 1, Bounds.Height - 1);
            box.Bounds = inside;
            box.BgBrush = Selected ? Brushes.LightSkyBlue : Brushes.White;
            box.BorderPen = Selected ? Pens.Blue : Pens.Black;
            label.Bounds = inside;
            label.Text = PortType == PortType.Epon ? "EPON" : "UNI " + PortNumber;
        }
    }
}

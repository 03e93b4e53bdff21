using System.Drawing;

namespace SharedControls.Panels.Graphical.Glyph
{
    /// <summary>
    /// One queue drawn as a bar filled in proportion to RatioFull; a selected queue has a blue
    /// border.
    /// </summary>
    public class QueueGlyph : Glyph
    {
        private float ratioFull;

        /// <summary>
        /// Shown after the next Layout().
        /// </summary>
        public bool Selected;

        private bool shownSelected;

        public QueueGlyph(Glyph pParent)
            : base(pParent)
        {
        }

        /// <summary>
        /// How full the bar is drawn, clamped to 0..1; a value that is not a number counts as 0.
        /// </summary>
        public float RatioFull
        {
            get
            {
                return ratioFull;
            }
            set
            {
                ratioFull = value > 1 ? 1 : (value > 0 ? value : 0);
            }
        }

        protected override void DrawSingle(Graphics pGraphics)
        {
            Point pt = GetRealUpperLeft();
            Rectangle rect = new Rectangle(pt.X, pt.Y, Bounds.Width - 1, Bounds.Height - 1);
            pGraphics.FillRectangle(shownSelected ? Brushes.LightSkyBlue : Brushes.White, rect);
            pGraphics.FillRectangle(Brushes.SteelBlue, rect.X, rect.Y, rect.Width * RatioFull, rect.Height);
            pGraphics.DrawRectangle(shownSelected ? Pens.Blue : Pens.Black, rect);
        }

        public override void Layout()
        {
            shownSelected = Selected;
        }
    }
}

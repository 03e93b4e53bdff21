/*
 * Draws a horizontal connector from Start to End, offset by the glyph's real upper-left corner. It
 * is a single line when the ends share a Y or Straight is set. Otherwise it is an elbow that runs
 * across to BendPoint, turns vertical with optional rounded corners, and runs across to End.
 * Filled triangles can then mark either end.
 */
#region Using directives

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

#endregion

namespace SharedControls.Panels.Graphical.Glyph
{
    public class HorizontalLineGlyph : Glyph
    {
        /// <summary>
        /// Start and End are relative to GetRealUpperLeft, which each drawing method adds back in.
        /// </summary>
        public Point Start = Point.Empty;
        public Point End = Point.Empty;
        public Pen LinePen = Pens.Black;
        public bool Straight = false;
        public int CornerRadius = 0;

        public bool ArrowAtStart = false;
        /// <summary>
        /// Length runs along X and height is half the base, so the default arrow is 4 pixels long
        /// and 6 wide.
        /// </summary>
        public int StartArrowLength = 4;
        public int StartArrowHeight = 3;
        public Brush StartArrowBrush = Brushes.Black;
        public bool ArrowAtEnd = false;
        public int EndArrowLength = 4;
        public int EndArrowHeight = 3;
        public Brush EndArrowBrush = Brushes.Black;
        /// <summary>
        /// BendPoint is the X distance from Start to the vertical segment; CornerRadius rounds both
        /// turns of the elbow.
        /// </summary>
        public int BendPoint = 0;
        
        public HorizontalLineGlyph(Glyph pParent)
            : base(pParent)
        {
        }

        protected override void DrawSingle(Graphics pGraphics)
        {
            Point point = GetRealUpperLeft();
            bool realStraight = Straight || (Start.Y == End.Y);
            if (realStraight)
            {
                pGraphics.DrawLine(LinePen, point.X + Start.X, point.Y + Start.Y, point.X + End.X, point.Y + End.Y);
            }
            else
            {
                // width is negative when End lies left of Start, and then any BendPoint of zero or
                // more fails the check below.
                int width = End.X - Start.X;
                bool goingUp = End.Y < Start.Y;

                // A bend outside CornerRadius..width would put the first corner left of Start or
                // the vertical past End, so nothing is drawn, arrows included.
                if (BendPoint < CornerRadius || BendPoint > width)
                    return;

                GraphicsPath path = new GraphicsPath();

                // Example: Start (0,0), End (40,20), BendPoint 20 and CornerRadius 5 give a line
                // from x 0 to 15 at y 0, an arc to (20,5), a vertical to (20,15), an arc to
                // (25,20) and a line to x 40.
                int fullCorner = 2 * CornerRadius;
                // A zero BendPoint, possible only with CornerRadius 0, starts the path at the
                // vertical segment.
                if (BendPoint > 0)
                    path.AddLine(point.X + Start.X, point.Y + Start.Y, point.X + Start.X + BendPoint - CornerRadius, point.Y + Start.Y);
                if (CornerRadius > 0)
                {
                    if (goingUp)
                    {
                        // Going up, the first arc's box sits above Start and sweeps from its
                        // bottom point back to its right side; the second turn mirrors this.
                        path.AddArc(point.X + Start.X + BendPoint - fullCorner, point.Y + Start.Y - fullCorner, fullCorner, fullCorner, 90, -90);
                    }
                    else
                    {
                        path.AddArc(point.X + Start.X + BendPoint - fullCorner, point.Y + Start.Y, fullCorner, fullCorner, 270, 90);
                    }
                }
                if (goingUp)
                {
                    path.AddLine(point.X + Start.X + BendPoint, point.Y + Start.Y - CornerRadius, point.X + Start.X + BendPoint, point.Y + End.Y + CornerRadius);
                }
                else
                {
                    path.AddLine(point.X + Start.X + BendPoint, point.Y + Start.Y + CornerRadius, point.X + Start.X + BendPoint, point.Y + End.Y - CornerRadius);
                }
                if (CornerRadius > 0)
                {
                    if (goingUp)
                    {
                        path.AddArc(point.X + Start.X + BendPoint, point.Y + End.Y, fullCorner, fullCorner, 180, 90);
                    }
                    else
                    {
                        path.AddArc(point.X + Start.X + BendPoint, point.Y + End.Y - fullCorner, fullCorner, fullCorner, 180, -90);
                    }
                }
                // The last horizontal is skipped when the second corner already reaches End.
                if (BendPoint + CornerRadius < width)
                    path.AddLine(point.X + Start.X + BendPoint + CornerRadius, point.Y + End.Y, point.X + End.X, point.Y + End.Y);
                pGraphics.DrawPath(LinePen, path);
                path.Dispose();
            }

            if (ArrowAtStart)
                DrawStartArrow(pGraphics);
            if (ArrowAtEnd)
                DrawEndArrow(pGraphics);
        }


        /// <summary>
        /// The start arrow points left: its tip is on Start and its base lies StartArrowLength to
        /// the right, which suits a line leaving Start rightward.
        /// </summary>
        void DrawStartArrow(Graphics pGraphics)
        {
            Point point = GetRealUpperLeft();
            int startX = point.X + Start.X;
            int startY = point.Y + Start.Y;
            pGraphics.FillPolygon(StartArrowBrush, new Point[] { 
                new Point(startX, startY),
                new Point(startX + StartArrowLength, startY + StartArrowHeight),
                new Point(startX + StartArrowLength, startY - StartArrowHeight),
            });
        }

        /// <summary>
        /// The end arrow mirrors the start arrow: its tip is on End and its base lies
        /// EndArrowLength to the left.
        /// </summary>
        void DrawEndArrow(Graphics pGraphics)
        {
            Point point = GetRealUpperLeft();
            int endX = point.X + End.X;
            int endY = point.Y + End.Y;
            pGraphics.FillPolygon(EndArrowBrush, new Point[] { 
                new Point(endX, endY),
                new Point(endX - EndArrowLength, endY + EndArrowHeight),
                new Point(endX - EndArrowLength, endY - EndArrowHeight),
            });
        }

        public override void Layout()
        {
        }
    }
}

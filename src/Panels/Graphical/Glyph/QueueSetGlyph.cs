using System.Collections.Generic;
using System.Drawing;

namespace SharedControls.Panels.Graphical.Glyph
{
    /// <summary>
    /// A column of queue bars with a "Qn" label beside each. The labels sit on the LabelsOnRight
    /// side, and connections meet the queues on the other side.
    /// </summary>
    public class QueueSetGlyph : Glyph
    {
        private const int QueueWidth = 40;
        private const int QueueHeight = 10;
        private const int QueueGap = 2;
        private const int LabelWidth = 12;
        private const int LabelGap = 2;

        /// <summary>
        /// The font of the small queue and link labels.
        /// </summary>
        public static Font SmallFont = new Font(FontFamily.GenericSansSerif, 6f);

        public bool LabelsOnRight;

        private List<QueueGlyph> queues = new List<QueueGlyph>();
        private List<TextGlyph> labels = new List<TextGlyph>();

        public QueueSetGlyph(Glyph pParent)
            : base(pParent)
        {
        }

        /// <summary>
        /// Setting it rebuilds every queue and label child, so earlier queue glyphs go stale.
        /// </summary>
        public int NumQueues
        {
            get
            {
                return queues.Count;
            }
            set
            {
                Children.Clear();
                queues.Clear();
                labels.Clear();
                for (int i = 0; i < value; i++)
                {
                    QueueGlyph queue = new QueueGlyph(this);
                    TextGlyph label = new TextGlyph(this);
                    label.Text = "Q" + i;
                    label.Font = SmallFont;
                    label.VerticalAlignment = StringAlignment.Center;
                    queues.Add(queue);
                    labels.Add(label);
                    Children.Add(queue);
                    Children.Add(label);
                }
            }
        }

        /// <summary>
        /// The same for every set, so sets line up in a column.
        /// </summary>
        public int ProvWidth
        {
            get { return QueueWidth + LabelGap + LabelWidth; }
        }

        /// <summary>
        /// 0 for no queues; otherwise the queues and the gaps between them.
        /// </summary>
        public int ProvHeight
        {
            get { return NumQueues == 0 ? 0 : NumQueues * QueueHeight + (NumQueues - 1) * QueueGap; }
        }

        /// <summary>
        /// The vertical centre in the parent's coordinates; valid after Layout().
        /// </summary>
        public int CenterY
        {
            get { return Bounds.Y + Bounds.Height / 2; }
        }

        public QueueGlyph GetQueue(int pQueue)
        {
            return queues[pQueue];
        }

        /// <summary>
        /// The middle of queue pQueue's edge away from the labels, in this glyph's coordinates.
        /// </summary>
        public Point GetQueueConnectPoint(int pQueue)
        {
            int y = pQueue * (QueueHeight + QueueGap) + QueueHeight / 2;
            return new Point(LabelsOnRight ? 0 : ProvWidth, y);
        }

        protected override void DrawSingle(Graphics pGraphics)
        {
        }

        public override void Layout()
        {
            Bounds = new Rectangle(Bounds.X, Bounds.Y, ProvWidth, ProvHeight);
            int queueX = LabelsOnRight ? 0 : LabelWidth + LabelGap;
            int labelX = LabelsOnRight ? QueueWidth + LabelGap : 0;
            for (int i = 0; i < NumQueues; i++)
            {
                int y = i * (QueueHeight + QueueGap);
                queues[i].Bounds = new Rectangle(queueX, y, QueueWidth, QueueHeight);
                queues[i].Layout();
                labels[i].Bounds = new Rectangle(labelX, y, LabelWidth, QueueHeight);
                labels[i].Layout();
            }
        }
    }
}

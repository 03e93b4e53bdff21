using System.Collections.Generic;
using System.Drawing;

namespace SharedControls.Panels.Graphical.Glyph
{
	/// <summary>
	/// Represents a network link in a QueueSetGlyph.
	/// </summary>
	public class LinkSetGlyph : Glyph
	{
		/// <summary>
		/// Layout places, left to right: splitter (6), gap (2), label (11), gap (2), queue sets.
		/// Labels therefore start at x 8 and queue sets at x 21. ProvWidth adds the same five
		/// widths.
		/// </summary>
		private const int GAP_BETWEEN_Q_SET_AND_LBL = 2;
		private const int LBL_WIDTH = 11;
		private const int GAP_BETWEEN_LBL_AND_SPLITTER = 2;

		private const int SPLITTER_SPLIT_POINT = 1;
		private const int SPLITTER_WIDTH = 6;
		private const int SPLITTER_CORNER_RADIUS = 2;

		private SplitPointerGlyph _splitter;

		private List<QueueSetGlyph> _queueSets = new List<QueueSetGlyph>();
		private List<TextGlyph> _labels = new List<TextGlyph>();

		/// <summary>
		/// Gets and sets the number of queue sets.
		/// </summary>
		public int NumQueueSets
		{
			get
			{
				// Reading this is cheap, but setting it rebuilds every child glyph, even when the
				// count is unchanged.
				return _queueSets.Count;
			}
			set
			{
				Repopulate(value);
			}
		}

		/// <summary>
		/// Gets the center Y value of the set. This is only valid after a call
		/// to Layout().
		/// </summary>
		public int CenterY
		{
			get
			{
				// _splitter is created only by Repopulate, so this throws until NumQueueSets has
				// been set at least once.
				return this.Bounds.Y + this._splitter.CenterY;
			}
		}

		/// <summary>
		/// Gets and sets the gap between the queue sets in this link.
		/// </summary>
		public int YGap = 6;

		/// <summary>
		/// Gets the provisional width of this upon layout.
		/// </summary>
		public int ProvWidth
		{
			get
			{
				try
				{
					// Only the first queue set's width is used. With no queue sets the index
					// throws and the width is reported as 0. Example: a first set 40 wide gives 40
					// + 2 + 11 + 2 + 6 = 61.
					return this._queueSets[0].ProvWidth +
						LinkSetGlyph.GAP_BETWEEN_Q_SET_AND_LBL +
						LinkSetGlyph.LBL_WIDTH + 
						LinkSetGlyph.GAP_BETWEEN_LBL_AND_SPLITTER + 
						LinkSetGlyph.SPLITTER_WIDTH;
				}
				catch
				{
					return 0;
				}
			}
		}
		/// <summary>
		/// Gets the provisional height of this upon layout.
		/// </summary>
		public int ProvHeight
		{
			get
			{
				int height = 0;
				foreach (QueueSetGlyph qSet in this._queueSets)
				{
					height += qSet.ProvHeight;
				}
				// Gaps fall only between sets. Example: heights 20 and 30 with YGap 6 give 56.
				return height + this.YGap * (this.NumQueueSets - 1);
			}
		}

		/// <summary>
		/// Constructs a new LinkSetGlyph given a parent.
		/// </summary>
		/// <param name="pParent">Parent.</param>
		public LinkSetGlyph(Glyph pParent) : base(pParent) { }

		/// <summary>
		/// Gets a reference to the QueueSetGlyph with the specified index.
		/// </summary>
		/// <param name="pLinkNum">Queue set index.</param>
		/// <returns>QueueSetGlyph.</returns>
		public QueueSetGlyph GetQueueSet(int pLinkNum)
		{
			return this._queueSets[pLinkNum];
		}

		/// <summary>
		/// Draws this LinkSetGlyph.
		/// </summary>
		/// <param name="pGraphics">Graphics object for draw target.</param>
		protected override void DrawSingle(Graphics pGraphics)
		{
			
		}

		/// <summary>
		/// The queue sets must be laid out before the labels and the splitter, because both take
		/// their heights and centres from the sets' resulting Bounds.
		/// </summary>
		public override void Layout()
		{
			// x-positions of each item
			const int splitterX = 0;
			const int labelX = LinkSetGlyph.SPLITTER_WIDTH + LinkSetGlyph.GAP_BETWEEN_LBL_AND_SPLITTER;
			const int setX = labelX + LinkSetGlyph.LBL_WIDTH + LinkSetGlyph.GAP_BETWEEN_Q_SET_AND_LBL;

			// y start position
			int y = 0;

			List<int> multiY = new List<int>();
			// lay out all our queue sets.
			for (int i = 0; i < this.NumQueueSets; i++)
			{
				// setup the queue bounds.
				this._queueSets[i].Bounds = new Rectangle(setX, y, 0, 0);
				// Width and height are passed as 0, and the label height is read from Bounds
				// afterwards. This relies on the set's Layout to size itself.
				this._queueSets[i].Layout();

				// setup the label.
				this._labels[i].Bounds = new Rectangle(labelX, y, LinkSetGlyph.LBL_WIDTH, this._queueSets[i].Bounds.Height);
				this._labels[i].VerticalAlignment = System.Drawing.StringAlignment.Center;
				this._labels[i].Layout();
				// setup the splitter
				multiY.Add(this._labels[i].Bounds.Y + this._labels[i].Bounds.Height / 2);

				y += this._queueSets[i].Bounds.Height + this.YGap;
			}

			this.Bounds = new Rectangle(this.Bounds.X, this.Bounds.Y, this.ProvWidth, this.ProvHeight);

			this._splitter.Bounds = new Rectangle(splitterX, 0, LinkSetGlyph.SPLITTER_WIDTH, this.Bounds.Height);
			// One pixel left of the labels, at x 7, so the branches stop just short of the text.
			this._splitter.MultiX = labelX - 1;
			this._splitter.MultiY = multiY;
			this._splitter.SingleX = 0;
			this._splitter.SingleY = this._splitter.CenterY;
			this._splitter.Layout();
		}

		/// <summary>
		/// Fills this set with the specified number of queue sets.
		/// </summary>
		/// <param name="pNumQueues">Number of queue sets in this.</param>
		private void Repopulate(int pNumQueues)
		{
			// Every child is discarded and the splitter is recreated first, so references to old
			// queue sets or labels become stale.
			Children.Clear();
			this._splitter = new SplitPointerGlyph(this);
			this._splitter.ArrowAtMultis = false;
			this._splitter.ArrowAtSingle = false;
			this._splitter.SplitPoint = LinkSetGlyph.SPLITTER_SPLIT_POINT;
			this._splitter.CornerRadius = LinkSetGlyph.SPLITTER_CORNER_RADIUS;
			this.Children.Add(this._splitter);
			this._queueSets.Clear();
			this._labels.Clear();

			// generate the queue sets.
			for (int i = 0; i < pNumQueues; i++)
			{
				// create the sets
				QueueSetGlyph qSet = new QueueSetGlyph(this);
				qSet.LabelsOnRight = false;
				// Queue counts cycle 1, 2, 3. For example, five sets get 1, 2, 3, 1, 2.
				qSet.NumQueues = 1 + (i % 3);
				Children.Add(qSet);
				this._queueSets.Add(qSet);

				// create the labels
				TextGlyph lbl = new TextGlyph(this);
				// Labels are zero-based: "L0", "L1", and so on.
				lbl.Text = "L" + i.ToString();
				lbl.Font = QueueSetGlyph.SmallFont;
				Children.Add(lbl);
				this._labels.Add(lbl);
			}
		}
	}
}

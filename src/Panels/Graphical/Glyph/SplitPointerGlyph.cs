/*
 * Draws a connector from one point (SingleX, SingleY) to several points at X = MultiX, one for
 * each entry of MultiY. It does this by building HorizontalLineGlyph children rather than painting
 * itself. Each Layout call throws the children away and rebuilds them from the public fields, so
 * field changes only show after the next Layout. With two or more targets, a trunk runs from the
 * single point to a split point. Two branches run from the split point to the lowest and highest
 * targets, and each target in between gets its own straight line.
 */
namespace SharedControls.Panels.Graphical.Glyph {
	using System;
	using System.Collections.Generic;
	using System.Drawing;

	public class SplitPointerGlyph : Glyph {
		/// <summary>
		/// The setter keeps this sorted ascending. CenterY and Repopulate treat the first and last
		/// entries as the minimum and maximum, so anything added through the getter's list must
		/// keep that order.
		/// </summary>
		private List<int> multiY = new List<int>();
		public bool ArrowAtMultis = true;
		public int BendPoint = 10;
		public int SplitPoint = 20;
		public int CornerRadius = 6;
		public int SingleX;
		public int SingleY;
		public int MultiX;
		public bool ArrowAtSingle;

		public List<int> MultiY {
			get {
				return multiY;
			}

			set {
				multiY = new List<int>(value);
				multiY.Sort();
			}
		}

		/// <summary>
		/// Midpoint of the lowest and highest target, using integer division: MultiY {10, 30, 70}
		/// gives (10 + 70) / 2 = 40. With no targets it returns 0.
		/// </summary>
		public int CenterY {
			get {
				if (MultiY.Count == 0) {
					return 0;
				}

				if (MultiY.Count == 1) {
					return MultiY[0];
				}

				int min = MultiY[0];
				int max = MultiY[MultiY.Count - 1];
				return (min + max)/2;
			}
		}

		public SplitPointerGlyph(Glyph pParent) : base(pParent) {
		}

		protected override void DrawSingle(Graphics pGraphics) {

		}

		public override void Layout() {
			Repopulate();
		}

		private void Repopulate() {
			Children.Clear();

			// Decides which end each line starts at, so Start is the left point. When SingleX
			// equals MultiX, the multi side counts as the left one.
			bool singleLeftOfMulti = SingleX < MultiX;

			if (MultiY.Count == 0) {
				return;
			} else if (MultiY.Count == 1) {
				var h = new HorizontalLineGlyph(this);

				var p1 = new Point(SingleX, SingleY);
				var p2 = new Point(MultiX, MultiY[0]);
				h.Start = singleLeftOfMulti ? p1 : p2;
				h.End = singleLeftOfMulti ? p2 : p1;
				h.BendPoint = BendPoint;
				h.CornerRadius = CornerRadius;
				// The arrow flags follow the swapped ends, so each arrow stays on the single or
				// multi side in either direction.
				h.ArrowAtStart = singleLeftOfMulti ? ArrowAtSingle : ArrowAtMultis;
				h.ArrowAtEnd = singleLeftOfMulti ? ArrowAtMultis : ArrowAtSingle;
				Children.Add(h);
				return;
			}

			int yMin = MultiY[0];
			int yMax = MultiY[MultiY.Count - 1];
			int yCenter = CenterY;

			if (singleLeftOfMulti) {
				// The split sits SplitPoint to the right of the single point, at the vertical
				// centre of the targets.
				var split = new Point(SingleX + SplitPoint, yCenter);

				var hSingle = new HorizontalLineGlyph(this);
				hSingle.CornerRadius = CornerRadius;
				hSingle.BendPoint = BendPoint;
				hSingle.Start = new Point(SingleX, SingleY);
				hSingle.End = split;
				hSingle.ArrowAtStart = ArrowAtSingle;
				hSingle.ArrowAtEnd = false;

				var hOne = new HorizontalLineGlyph(this);
				hOne.CornerRadius = CornerRadius;
				hOne.BendPoint = CornerRadius;
				hOne.Start = split;
				hOne.End = new Point(MultiX, yMin);
				hOne.ArrowAtStart = false;
				hOne.ArrowAtEnd = ArrowAtMultis;

				var hTwo = new HorizontalLineGlyph(this);
				hTwo.CornerRadius = CornerRadius;
				hTwo.BendPoint = CornerRadius;
				hTwo.Start = split;
				hTwo.End = new Point(MultiX, yMax);
				hTwo.ArrowAtStart = false;
				hTwo.ArrowAtEnd = ArrowAtMultis;

				Children.Add(hSingle);
				Children.Add(hOne);
				Children.Add(hTwo);

				// Middle targets start CornerRadius past the split. For example, SingleX 20 and
				// SplitPoint 20 give a split X of 40 and a start X of 46. The loop skips the first
				// and last entries, because hOne and hTwo already reach them.
				int centerLength = split.X + CornerRadius;

				for (int i = 1; i < MultiY.Count - 1; ++i) {
					var hCenter = new HorizontalLineGlyph(this);
					hCenter.Start = new Point(centerLength, MultiY[i]);
					hCenter.End = new Point(MultiX, MultiY[i]);
					hCenter.ArrowAtStart = false;
					hCenter.ArrowAtEnd = ArrowAtMultis;

					Children.Add(hCenter);
				}
			} else {
				var split = new Point(SingleX - SplitPoint, yCenter);

				var hSingle = new HorizontalLineGlyph(this);
				hSingle.CornerRadius = CornerRadius;
				hSingle.BendPoint = BendPoint;
				hSingle.Start = split;
				hSingle.End = new Point(SingleX, SingleY);
				hSingle.ArrowAtEnd = ArrowAtSingle;
				hSingle.ArrowAtStart = false;

				var hOne = new HorizontalLineGlyph(this);
				hOne.CornerRadius = CornerRadius;
				// With SingleX 200, SplitPoint 20, MultiX 50 and CornerRadius 6, the split X is
				// 180 and this gives 180 - 50 - 6 = 124. That is the distance from MultiX to a
				// point CornerRadius short of the split.
				hOne.BendPoint = split.X - MultiX - CornerRadius;
				hOne.Start = new Point(MultiX, yMin);
				hOne.End = split;
				hOne.ArrowAtStart = ArrowAtMultis;
				hOne.ArrowAtEnd = false;

				var hTwo = new HorizontalLineGlyph(this);
				hTwo.CornerRadius = CornerRadius;
				hTwo.BendPoint = split.X - MultiX - CornerRadius;
				hTwo.Start = new Point(MultiX, yMax);
				hTwo.End = split;
				hTwo.ArrowAtStart = ArrowAtMultis;
				hTwo.ArrowAtEnd = false;

				Children.Add(hSingle);
				Children.Add(hOne);
				Children.Add(hTwo);

				int centerLength = split.X - CornerRadius;
				for (int i = 1; i < MultiY.Count - 1; ++i) {
					var hCenter = new HorizontalLineGlyph(this);
					hCenter.Start = new Point(MultiX, MultiY[i]);
					hCenter.End = new Point(centerLength, MultiY[i]);
					hCenter.ArrowAtStart = ArrowAtMultis;
					hCenter.ArrowAtEnd = false;

					Children.Add(hCenter);
				}
			}
		}
	}
}

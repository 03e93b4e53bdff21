/*
 * Exercises the ONU port-map control and its upstream and downstream classification glyphs with
 * the sample queues and rules. The tests check which ports, queues and rule arrows each view lays
 * out, and how clicks and selection setters move the selection and switch views. They also check
 * rule support by product id and the text form of rules. The helpers walk the glyph tree to find
 * glyphs and turn a glyph's centre into control coordinates, so clicks can be aimed at it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SharedControls.Panels;
using SharedControls.Panels.Graphical;
using SharedControls.Panels.Graphical.Glyph;
using Xunit;

namespace SharedControls.Tests
{
	public class PortMapTests
	{
		internal static QueueInfo SampleQueues()
		{
			// Two links of 2 and 3 queues (500 bytes upstream) and two ports of 2 and 4 queues
			// (250 bytes downstream), all inside QueueInfo's limits.
			return new QueueInfo
			{
				NumPorts = 2,
				Links = new QueueSetList(new byte[] { 150, 200 }, new byte[] { 50, 50, 50 }),
				Ports = new QueueSetList(new byte[] { 50, 100 }, new byte[] { 25, 25, 25, 25 })
			};
		}

		internal static RuleCollection SampleRules()
		{
			// Key 0 feeds the EPON arrow and key 1 the first UNI's arrow; both key-1 rules target
			// link 1, queue 2. Key 2 has no entry, so the second UNI's arrow has no targets.
			var rules = new RuleCollection();
			rules.Add(0, new List<IOnuRule> { new Rule(OnuRuleAction.SetDestination, 0x0203) });
			rules.Add(1, new List<IOnuRule> { new Rule(OnuRuleAction.SetDestination, 0x0102), new Rule(OnuRuleAction.SetDestinationForward, 0x0102) });
			return rules;
		}

		/// <summary>
		/// Starts from the centre in the glyph's own coordinates and adds the Bounds.Location of
		/// the glyph and of each ancestor. For example, a 30×40 glyph at (10,20) inside a parent at
		/// (5,5) gives (15,20) + (10,20) + (5,5) = (30,45).
		/// </summary>
		internal static Point RealCenter(Glyph glyph)
		{
			Point p = new Point(glyph.Bounds.Width / 2, glyph.Bounds.Height / 2);
			for (Glyph g = glyph; g != null; g = g.Parent)
				p.Offset(g.Bounds.Location);
			return p;
		}

		internal static IEnumerable<Glyph> All(Glyph root)
		{
			// The root first, then each descendant depth-first in child order.
			return new[] { root }.Concat(root.Children.SelectMany(All));
		}

		internal static Glyph Shown(OnuPortMapControl map)
		{
			// Whichever classification glyph the map currently displays, chosen by its
			// upstreamVisible flag.
			bool up = Ui.Get<bool>(map, "upstreamVisible");
			return up ? (Glyph)Ui.Get<UpstreamClassificationGlyph>(map, "upGlyph") : Ui.Get<DownstreamClassificationGlyph>(map, "dnGlyph");
		}

		[Fact]
		public void PortMapDrawsBothViewsWithTheRuleArrows()
		{
			var map = new OnuPortMapControl { SuggestedSize = new Size(240, 150) };
			map.Rules = SampleRules();
			map.OnuQueueInfo = SampleQueues();
			using (var bmp = new Bitmap(300, 200))
			using (var g = Graphics.FromImage(bmp))
			{
				Glyph up = Shown(map);
				var ports = All(up).OfType<PortGlyph>().ToList();
				Assert.Equal(new[] { "EPON", "UNI 0", "UNI 1" }, ports.Select(p => p.Children.OfType<TextGlyph>().Single().Text));
				// One glyph per queue: 2 + 3 across the two links.
				Assert.Equal(5, All(up).OfType<QueueGlyph>().Count());
				var link1 = All(up).OfType<LinkSetGlyph>().Single().GetQueueSet(1);
				var uni0Arrow = up.Children.OfType<SplitPointerGlyph>().First();
				// Both rules of key 1 point at the same queue yet yield a single Y, the centre of
				// link 1's queue 2.
				Assert.Equal(new[] { RealCenter(link1.GetQueue(2)).Y }, uni0Arrow.MultiY);
				// The second UNI has no rules, so its arrow has no targets.
				Assert.Empty(up.Children.OfType<SplitPointerGlyph>().Last().MultiY);
				// Drawing into the bitmap only has to complete without throwing.
				up.Draw(g);

				// Selecting the EPON port is what switches the map to the downstream view.
				map.SelectedPort = new KeyValuePair<PortType, int>(PortType.Epon, 0);
				Glyph down = Shown(map);
				Assert.IsType<DownstreamClassificationGlyph>(down);
				var uni1Queues = All(down).OfType<QueueSetGlyph>().ElementAt(1);
				var eponArrow = down.Children.OfType<SplitPointerGlyph>().Single();
				// On the EPON side 0x0203 lands on the second port's queue set, queue 3.
				Assert.Equal(new[] { RealCenter(uni1Queues.GetQueue(3)).Y }, eponArrow.MultiY);
				// A 25-byte queue against MaxDownQueueSize 100 gives 25 / 100 = 0.25.
				Assert.Equal(0.25f, uni1Queues.GetQueue(0).RatioFull);
				down.Draw(g);
			}
		}

		[Fact]
		public void ClicksOnThePortMapSelectAndSwitchViews()
		{
			var map = new OnuPortMapControl { SuggestedSize = new Size(240, 150), OnuQueueInfo = SampleQueues() };
			int changes = 0;
			map.SelectionChanged += (s, e) => changes++;
			Func<Glyph, Point> at = RealCenter;

			var uni1 = All(Shown(map)).OfType<PortGlyph>().Single(p => p.PortType == PortType.User && p.PortNumber == 1);
			Point p1 = at(uni1);
			// Clicks take control coordinates, so each target is converted with RealCenter first.
			Ui.Click(map, p1.X, p1.Y);
			Assert.Equal(1, changes);
			Assert.Equal(new KeyValuePair<PortType, int>(PortType.User, 1), map.SelectedPort);
			Assert.True(All(Shown(map)).OfType<PortGlyph>().Single(p => p.PortNumber == 1 && p.PortType == PortType.User).Selected);

			var queue = All(Shown(map)).OfType<LinkSetGlyph>().Single().GetQueueSet(1).GetQueue(2);
			Point q = at(queue);
			Ui.Click(map, q.X, q.Y);
			// Selecting a queue raises one more change and moves the selection to its set and
			// index.
			Assert.Equal(2, changes);
			Assert.Equal(1, map.SelectedQueueSet);
			Assert.Equal(2, map.SelectedQueue);
			Assert.True(queue.Selected);

			Point epon = at(All(Shown(map)).OfType<PortGlyph>().Single(p => p.PortType == PortType.Epon));
			Ui.Click(map, epon.X, epon.Y);
			// Switching to EPON may raise several changes, so only an increase is checked.
			Assert.True(changes > 2);
			int before = changes;
			Assert.IsType<DownstreamClassificationGlyph>(Shown(map));
			Assert.Equal(PortType.Epon, map.SelectedPort.Key);

			Point uni0 = at(All(Shown(map)).OfType<PortGlyph>().Single(p => p.PortType == PortType.User && p.PortNumber == 0));
			// Clicking a UNI port in the downstream view switches back upstream.
			Ui.Click(map, uni0.X, uni0.Y);
			Assert.IsType<UpstreamClassificationGlyph>(Shown(map));
			Assert.Equal(new KeyValuePair<PortType, int>(PortType.User, 0), map.SelectedPort);
			Assert.True(changes > before);
		}

		[Fact]
		public void SelectionSettersAndHiddenPortsKeepToTheirView()
		{
			var map = new OnuPortMapControl { SuggestedSize = new Size(240, 150), OnuQueueInfo = SampleQueues() };
			map.SelectedQueueSet = 1;
			map.SelectedQueue = 0;
			Assert.IsType<UpstreamClassificationGlyph>(Shown(map));
			Assert.Equal(1, map.SelectedQueueSet);
			Assert.Equal(0, map.SelectedQueue);

			var up = new UpstreamClassificationGlyph(SampleQueues());
			up.Layout();
			// Hiding UNI 1 removes its port glyph and its arrow, leaving only the first UNI's
			// arrow. The SelectedLink setter then runs on the reduced layout.
			up.SetPortVisible(1, false);
			up.SelectedLink = 0;
			Assert.DoesNotContain(up.Children.OfType<PortGlyph>(), p => p.PortType == PortType.User && p.PortNumber == 1);
			Assert.Single(up.Children.OfType<SplitPointerGlyph>());

			var down = new DownstreamClassificationGlyph(SampleQueues());
			down.Layout();
			Point uni1 = RealCenter(down.Children.OfType<PortGlyph>().Single(p => p.PortNumber == 1 && p.PortType == PortType.User));
			// Clicking a UNI port downstream selects that port's queue set and its first queue.
			down.OnMouseDownRecursive(uni1, true);
			Assert.Equal(1, down.SelectedQueueSet);
			Assert.True(down.Children.OfType<QueueSetGlyph>().ElementAt(1).GetQueue(0).Selected);
			down.SetUserPortVisible(0, false);
			down.SelectedQueue = 0;
			Assert.DoesNotContain(down.Children.OfType<PortGlyph>(), p => p.PortType == PortType.User && p.PortNumber == 0);
			// Hiding UNI 0 takes its queue set with it, leaving one.
			Assert.Single(down.Children.OfType<QueueSetGlyph>());

			var bent = new HorizontalLineGlyph(null) { Start = new Point(0, 0), End = new Point(40, 20) };
			using (var bmp = new Bitmap(50, 30))
			using (var g = Graphics.FromImage(bmp))
			{
				bent.Draw(g);
				// A straight diagonal from (0,0) to (40,20) would pass y = 15 at x = 30. A black
				// pixel at (30,20) shows the line turns to run along the end point's row.
				Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(30, 20).ToArgb());
			}
		}

		[Fact]
		public void ShrinkingAQueueSetKeepsItsSelectionOnTheSet()
		{
			var info = SampleQueues();
			// With port 0 emptied, only port 1's four-queue set is laid out downstream, so Single
			// finds it.
			info.Ports[0].Sizes.Clear();
			var map = new OnuPortMapControl { SuggestedSize = new Size(240, 150), OnuQueueInfo = info };
			map.SelectedPort = new KeyValuePair<PortType, int>(PortType.Epon, 0);
			var queue = All(Shown(map)).OfType<QueueSetGlyph>().Single().GetQueue(3);
			Point q = RealCenter(queue);
			Ui.Click(map, q.X, q.Y);
			Assert.Equal(3, map.SelectedQueue);
			info.Ports[1].Sizes = new List<byte> { 25, 25 };
			// Port 1 shrinks to two queues, so the selected queue 3 no longer exists. The
			// selection stays on set 1 and falls back to queue 0.
			map.LayoutAndResize();
			Assert.Equal(1, map.SelectedQueueSet);
			Assert.Equal(0, map.SelectedQueue);
		}

		[Fact]
		public void RuleSupportFollowsTheChipFamily()
		{
			// Support depends on the first argument as well as the product id and action; the same
			// product and action can be allowed for one value and refused for the other.
			Assert.True(OnuRuleCommon.IsSupported(0, 0x3714, OnuRuleAction.AddVlanTag));
			Assert.True(OnuRuleCommon.IsSupported(1, 0x3713, OnuRuleAction.AddVlanTag));
			Assert.False(OnuRuleCommon.IsSupported(0, 0x3713, OnuRuleAction.AddVlanTag));
			Assert.True(OnuRuleCommon.IsSupported(0, 0x3711, OnuRuleAction.AddVlanTag));
			Assert.False(OnuRuleCommon.IsSupported(1, 0x3711, OnuRuleAction.DeleteVlanTag));
			Assert.True(OnuRuleCommon.IsSupported(1, 0x0301, OnuRuleAction.SetCos));
			Assert.False(OnuRuleCommon.IsSupported(1, 0x3714, OnuRuleAction.SetCos));
			Assert.False(OnuRuleCommon.IsSupported(0, 0x4004, OnuRuleAction.SetDestinationForward));
			Assert.True(OnuRuleCommon.IsSupported(0, 0x1234, OnuRuleAction.Discard));
			Assert.False(OnuRuleCommon.IsSupported(0, 0x3714, OnuRuleAction.Reserved2));
		}

		[Fact]
		public void RuleDescriptionsNameTheParameterAndClauses()
		{
			var fields = new List<IOnuFieldSelector> { new FieldSelector { Name = "VID" }, new FieldSelector { Name = "EtherType" } };
			var epon = new PortInfo { PortType = PortType.Epon, Fields = fields };
			var uni = new PortInfo { PortType = PortType.User, PortNum = 1, Fields = fields };

			var rule = new Rule(OnuRuleAction.SetDestination, 0x0203) { Precedence = 3, Flags = OnuRuleFlags.Volatile };
			rule.Clauses.Add(new Clause { FieldSelect = 0, Operator = FilterOperator.EqualTo, MatchValue = 255 });
			// Field 9 lies past the two selectors and is described as Unknown; an exists clause
			// prints no value.
			rule.Clauses.Add(new Clause { FieldSelect = 9, Operator = FilterOperator.MatchWhenFieldExists });
			// Precedence prints as two digits, each clause is bracketed and joined with "and", the
			// match value prints in hex, and the Volatile flag adds the trailing tag.
			Assert.Equal("<pri 03> do (Set Destination to [UNI port 1, Q 3]) if (VID == 0xFF) and (Unknown exists) <volatile>",
				OnuRuleCommon.GetDescription(rule, epon));
			// On a UNI port the parameter reads as a link destination: 0x0102 gives Link 1, Q 2.
			Assert.Equal("<pri 00> do (Set Destination to [Link 1, Q 2] and Forward)",
				OnuRuleCommon.GetDescription(new Rule(OnuRuleAction.SetDestinationForward, 0x0102), uni));
			Assert.Equal("<pri 00> do (Replace Tag with VID [100] and Forward)",
				OnuRuleCommon.GetDescription(new Rule(OnuRuleAction.DeleteTagAddTagSetVidForward, 100), uni));
			Assert.Equal("<pri 00> do (Add Tag with VID [7])",
				OnuRuleCommon.GetDescription(new Rule(OnuRuleAction.SetVidAddVlanTag, 7), uni));
			Assert.Equal("<pri 00> do (Set CoS to [5])",
				OnuRuleCommon.GetDescription(new Rule(OnuRuleAction.SetCos, 5), uni));
			Assert.Equal("<pri 00> do (Discard) if (EtherType != 0x800)",
				OnuRuleCommon.GetDescription(new Rule(OnuRuleAction.Discard, 0) { Clauses = { new Clause { FieldSelect = 1, Operator = FilterOperator.NotEqualTo, MatchValue = 0x800 } } }, uni));
		}
	}
}

/*
 * Drives the queue configuration panel end to end. Spinners set the number of links, the number of
 * queues and each queue's size. Clicking a port on the embedded map switches which queue sizes and
 * statistics are shown, port check boxes add and remove downstream queue sets, and leaving an
 * over-full configuration raises a warning. Each edit is checked against the QueueInfo lists the
 * panel was given, which it changes in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SharedControls.Panels;
using SharedControls.Panels.Graphical;
using SharedControls.Panels.Graphical.Glyph;
using Utilities;
using Xunit;

namespace SharedControls.Tests
{
	public class QueueConfigPanelTests
	{
		static void ClickPort(OnuPortMapControl map, PortType type, int number)
		{
			// Finds the port glyph in the view currently shown and clicks its centre.
			var port = PortMapTests.All(PortMapTests.Shown(map)).OfType<PortGlyph>().Single(p => p.PortType == type && p.PortNumber == number);
			Point at = PortMapTests.RealCenter(port);
			Ui.Click(map, at.X, at.Y);
		}

		static void EditSize(MultiSpinnerControl sizes, int row, decimal value)
		{
			var spinner = sizes.Controls.OfType<SpinnerWithUnits>().ElementAt(row);
			// Sets the inner numeric box of the row-th size spinner, as typing a value would.
			Ui.Get<FixedNumericUpDown>(spinner, "NumericUpDownMain").Value = value;
		}

		[Fact]
		public void QueueConfigPanelEditsLinksQueuesAndPorts()
		{
			var info = PortMapTests.SampleQueues();
			var panel = new OnuQueueConfigPanel();
			int changes = 0;
			panel.QueuesChanged += (s, e) => changes++;
			// The first stat list is shown in the upstream view, the second in the downstream
			// view.
			panel.Init(info, PortMapTests.SampleRules(), new[] { OnuQueueStat.MaxLinks, OnuQueueStat.UpQueuesUsed }, new[] { OnuQueueStat.DownQueuesUsed });
			using (Ui.Host(panel, 520, 460))
			{
				var stats = Ui.Get<ListView>(panel, "ListViewInfo");
				Assert.Equal(new[] { "Max Number of Links", "Used Upstream Queues" }, stats.Items.Cast<ListViewItem>().Select(i => i.Text));
				// 2 + 3 sample queues upstream.
				Assert.Equal("5", stats.Items[1].SubItems[1].Text);

				var links = Ui.Get<SpinnerWithUnits>(panel, "SpinnerNumLinks");
				var queues = Ui.Get<SpinnerWithUnits>(panel, "SpinnerNumQueues");
				var sizes = Ui.Get<MultiSpinnerControl>(panel, "MultiSpinnerQueueSizes");
				var map = Ui.Get<OnuPortMapControl>(panel, "OnuPortMapMain");
				changes = 0;
				links.Value = 3;
				Assert.Equal(3, info.Links.Count);
				// Shrinking keeps the first link and drops the rest.
				links.Value = 1;
				Assert.Equal(1, info.Links.Count);
				// Growing the count appends a queue of size 1 after the existing ones.
				queues.Value = 3;
				Assert.Equal(new byte[] { 150, 200, 1 }, info.Links[0].Sizes);
				EditSize(sizes, 0, 120);
				Assert.Equal(new byte[] { 120, 200, 1 }, info.Links[0].Sizes);
				Assert.True(changes >= 4);

				ClickPort(map, PortType.Epon, 0);
				Assert.Equal("Queue Sizes for Port 0", Ui.Get<Label>(panel, "LabelQueueSizes").Text);
				Assert.Equal(new decimal[] { 50, 100 }, sizes.Values);
				// Only the downstream stat remains once a port is selected.
				Assert.Equal("Used Downstream Queues", stats.Items.Cast<ListViewItem>().Single().Text);
				var portChecks = Ui.Get<List<CheckBox>>(panel, "portEnableChecks");
				portChecks[1].Checked = false;
				Assert.Empty(info.Ports[1].Sizes);
				portChecks[1].Checked = true;
				// Re-enabling a port gives it a single queue of size 1.
				Assert.Equal(new byte[] { 1 }, info.Ports[1].Sizes);
				info.NumPorts = 3;
				panel.UpdateEnabledPorts();
				// Read again after UpdateEnabledPorts, which now has to cover the third port.
				portChecks = Ui.Get<List<CheckBox>>(panel, "portEnableChecks");
				portChecks[2].Checked = true;
				Assert.Equal(new byte[] { 1 }, info.Ports[2].Sizes);
				var third = PortMapTests.All(PortMapTests.Shown(map)).OfType<QueueSetGlyph>().ElementAt(2).GetQueue(0);
				Point at3 = PortMapTests.RealCenter(third);
				Ui.Click(map, at3.X, at3.Y);
				info.Ports.RemoveAt(2);
				// The selected set is gone from the model, so refreshing shows no sizes.
				panel.UpdateForSelectionChanged();
				Assert.Empty(sizes.Values);

				ClickPort(map, PortType.User, 0);
				// Link 0 still holds the edits made before switching to the port views.
				Assert.Equal(new decimal[] { 120, 200, 1 }, sizes.Values);
				Assert.Equal(new byte[] { 120, 200, 1 }, info.Links[0].Sizes);
			}
		}

		[Fact]
		public void AnOverFullConfigurationWarnsOnLeaving()
		{
			var info = PortMapTests.SampleQueues();
			var panel = new OnuQueueConfigPanel(info) { VerifyQueues = true };
			using (Ui.Host(panel, 520, 460))
			{
				var warnings = new List<string>();
				Action leave = () => Ui.Call(panel, "OnLeave", EventArgs.Empty);
				Action<Form> close = f => { warnings.Add(f.Text); f.Close(); };
				Ui.Answer(leave, close);
				Assert.Empty(warnings);
				// 765 bytes on link 0 plus 150 on link 1 exceeds the 600-byte upstream buffer.
				info.Links[0].Sizes = new List<byte> { 255, 255, 255 };
				Ui.Answer(leave, close);
				Assert.Equal(new[] { "Warning" }, warnings);
			}
		}
	}
}

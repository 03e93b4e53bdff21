/*
 * Opens the connection dialog and checks how it fills its address menus and history, maps each
 * connection type to a tab and hands back what was entered. Ip reads addresses through
 * CompactIpV4Control, so text that is not IPv4 gives 0.0.0.0. RightClick sends a context-menu
 * window message to a control so that the port spinner's menu can be tested.
 */
using System.Linq;
using System.Net;
using System.Windows.Forms;
using OltCommunicationLib;
using Utilities;
using Xunit;

namespace SharedControls.Tests
{
	public class ConnectionDialogTests
	{
		static IpAddress Ip(string text)
		{
			// Parses the text the same way the dialog's address boxes do.
			return new CompactIpV4Control { Text = text }.Value;
		}

		static string[] MenuTexts(DialogConnectionInfo dialog, string menu)
		{
			return Ui.Get<ContextMenuStrip>(dialog, menu).Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
		}

		[Fact]
		public void OpeningFillsTheMenusAndTheFirstAddresses()
		{
			using (var dialog = new DialogConnectionInfo { OltIPHistory = "10.1.1.1,10.1.1.2" })
			{
				Assert.NotNull(dialog.Icon);
				dialog.Show();
				Application.DoEvents();
				// The host menu is expected to list this machine's IPv4 addresses in the order DNS
				// returns them, with the first one filled in.
				var local = Dns.GetHostAddresses(Dns.GetHostName()).Where(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork).Select(a => a.ToString()).ToArray();
				Assert.Equal(local, MenuTexts(dialog, "cxtHost"));
				Assert.Equal(new[] { "10.1.1.1", "10.1.1.2" }, MenuTexts(dialog, "cxtOlt"));
				Assert.Equal(local.First(), Ui.Get<CompactIpV4Control>(dialog, "ipHost").Text);
				// The first address in the history becomes the OLT address of the Ethernet
				// connection.
				Assert.Equal("10.1.1.1", dialog.ConnectionInfo.Ethernet.OltIP.ToString());
				Assert.Equal(ConnectionType.Ethernet, dialog.ConnectionInfo.Type);
			}
		}

		[Fact]
		public void OkGivesBackWhatWasEnteredAndKeepsTheHistory()
		{
			var info = new ConnectionInfo { Type = ConnectionType.Comtrol };
			info.Comtrol.IP = Ip("10.2.2.2");
			info.Comtrol.Port = 9000;
			using (var dialog = new DialogConnectionInfo { OltIPHistory = "10.1.1.10,10.1.1.2,10.1.1.3", MaxOltIPHistorySize = 3 })
			{
				dialog.ConnectionInfo = info;
				dialog.Show();
				Application.DoEvents();
				// A Comtrol connection should open on tab 1 with its address and port shown.
				Assert.Equal(1, Ui.Get<TabControl>(dialog, "tabConnTypes").SelectedIndex);
				Assert.Equal("10.2.2.2", Ui.Get<CompactIpV4Control>(dialog, "ipComtrol").Text);
				Assert.Equal(9000, Ui.Get<NumericUpDown>(dialog, "numComtrolPort").Value);
				// Kept so that the later check can show that this result does not follow later
				// edits in the dialog.
				ConnectionInfo before = dialog.ConnectionInfo;

				// Tab 2 selects a serial connection once OK is pressed.
				Ui.Get<TabControl>(dialog, "tabConnTypes").SelectedIndex = 2;
				Ui.Get<NumericUpDown>(dialog, "numSerialPort").Value = 3;
				Ui.Get<NumericUpDown>(dialog, "numSerialBaud").Value = 19200;
				Ui.Get<CompactIpV4Control>(dialog, "ipOlt").Text = "10.1.1.1";
				Ui.Get<Button>(dialog, "btnOk").PerformClick();

				ConnectionInfo after = dialog.ConnectionInfo;
				Assert.Equal(ConnectionType.Serial, after.Type);
				Assert.Equal(3, after.Serial.Port);
				Assert.Equal(19200, after.Serial.BaudRate);
				Assert.Equal("10.1.1.1", after.Ethernet.OltIP.ToString());
				Assert.Equal(ConnectionType.Comtrol, before.Type);
				Assert.Equal("10.1.1.1,10.1.1.10,10.1.1.2", dialog.OltIPHistory);

				// An IPv6 host address is not IPv4, so the host IP reads as 0.0.0.0.
				Ui.Get<CompactIpV4Control>(dialog, "ipHost").Text = "fe80::1";
				Assert.Equal("0.0.0.0", dialog.ConnectionInfo.Ethernet.HostIP.ToString());
			}
		}

		static void RightClick(Control control)
		{
			const int WM_CONTEXTMENU = 0x007B;
			Ui.Call(control, "WndProc", Message.Create(control.Handle, WM_CONTEXTMENU, control.Handle, (System.IntPtr)0x00050005));
		}

		[Fact]
		public void PortSpinnerMenuSwitchesBetweenDecimalAndHex()
		{
			using (var dialog = new DialogConnectionInfo { OltIPHistory = "" })
			{
				dialog.Show();
				var port = Ui.Get<NumericUpDown>(dialog, "numOltPort");
				var menu = Ui.Get<ContextMenuStrip>(dialog, "cxtSpin");
				// The hex item is used from the menu opened on the spinner, and reopening the menu
				// should show hex checked.
				RightClick(port);
				Ui.Get<ToolStripMenuItem>(dialog, "_cxtItemHex").PerformClick();
				Assert.True(port.Hexadecimal);
				RightClick(port);
				Assert.True(Ui.Get<ToolStripMenuItem>(dialog, "_cxtItemHex").Checked);
				Ui.Get<ToolStripMenuItem>(dialog, "_cxtItemDecimal").PerformClick();
				Assert.False(port.Hexadecimal);
				menu.Close();
			}
		}
	}
}

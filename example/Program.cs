/*
 * Builds one window, fills several of the library's controls with sample data, and runs it until
 * the window is closed. Entry gives every log entry the same fixed colors, so the three entries
 * differ only in header and body lines. Main sets up each control completely before adding all of
 * them to the form in one call, and Application.Run then blocks on the message loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SharedControls;

namespace Example
{
	/// <summary>Plays the host program: one window holding a few of the library's controls.</summary>
	static class Program
	{
		/// <summary>
		/// Body lines come from the params array, so an entry built with no body lines, such as
		/// "Link down", gets an empty list rather than null.
		/// </summary>
		class Entry : ICollapsableLogEntry
		{
			public Entry(string header, params string[] body) { Header = header; BodyLines = body; }
			public string Header { get; private set; }
			public IList<string> BodyLines { get; private set; }
			public Color TextColor { get { return Color.Black; } }
			public Color BackgroundColor { get { return Color.White; } }
			public Color HoverTextColor { get { return Color.Black; } }
			public Color HoverBackgroundColor { get { return Color.AliceBlue; } }
			public Color HoverBorderColor { get { return Color.SteelBlue; } }
			public Color SelectedBackgroundColor { get { return Color.Gainsboro; } }
			public Color SelectedBorderColor { get { return Color.SlateGray; } }
		}

		/// <summary>
		/// Windows Forms needs the UI thread in a single-threaded apartment for features such as
		/// the clipboard and drag and drop.
		/// </summary>
		[STAThread]
		static void Main()
		{
			var form = new Form { Text = "SharedControls example", ClientSize = new Size(640, 420) };
			var log = new CollapsableLog { Bounds = new Rectangle(10, 10, 300, 200) };
			log.AddEntry(new Entry("Link up", "port 1", "1 Gbit/s"));
			log.AddEntry(new Entry("Message received", "id 0x0102"));
			log.AddEntry(new Entry("Link down"));
			var bytes = new ByteStringBox { Bounds = new Rectangle(10, 220, 300, 20), Value = new byte[] { 0xDE, 0xAD, 0xBE, 0xEF } };
			var tree = new TreeBox { Bounds = new Rectangle(320, 10, 200, 120) };
			tree.Items.Add(new TreeBoxItem("ONU 1", null, false, true, 0));
			tree.Items.Add(new TreeBoxItem("Port 1", null, true, true, 1));
			tree.Items.Add(new TreeBoxItem("Port 2", null, true, true, 1));
			var help = new SharedControls.HelpButton { Location = new Point(530, 10), HelpText = "Pick a port." };
			var progress = new LabeledProgressBar { Bounds = new Rectangle(320, 140, 300, 20), Current = 60, Label = "60%" };
			var spinner = new SpinnerWithUnits { Bounds = new Rectangle(320, 170, 300, 21), Maximum = 1000, Value = 64, Multiplier = 0.5m, UnitsLabel = "= $total:1 kB" };
			var terminal = new TerminalGridControl { Bounds = new Rectangle(10, 250, 610, 160) };
			terminal.ProcessMultiCharacterInput("login: admin\r\nWelcome\r\n> show onu 1\r\nONU 1: online\r\n> ");
			form.Controls.AddRange(new Control[] { log, bytes, tree, help, progress, spinner, terminal });
			// Shows the form and returns only when it closes, which ends the program.
			Application.Run(form);
		}
	}
}

/*
 * Tests TkMessageSelector: listing messages by ID and name, filtering by search text, switching
 * between decimal and hex IDs, and selecting by type or ID. The selector takes its IDs from
 * MessageIDs and each title from HostMessageNameGetter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AutoPacker;
using Xunit;

namespace SharedControls.Tests
{
	public class MessageSelectorTests
	{
		static string[] Titles(TkMessageSelector selector)
		{
			return Ui.Get<TreeBox>(selector, "treeBoxMain").Items.Cast<TreeBoxItem>().Select(i => (string)i.Item).ToArray();
		}

		[Fact]
		public void SelectorListsFiltersAndPicksMessages()
		{
			var names = new Dictionary<ushort, string> { { 0x0101, "Set Link Config" }, { 0x0102, "Get Link Status" }, { 0x0200, "Reset" } };
			var selector = new TkMessageSelector { MessageIDs = names.Keys.ToList(), HostMessageNameGetter = id => names[id] };
			int changes = 0;
			selector.SelectionChanged += (s, e) => changes++;
			using (Ui.Host(selector))
			{
				// Titles show the ID in decimal, so 0x0101 appears as 257.
				Assert.Equal(new[] { "257 - Set Link Config", "258 - Get Link Status", "512 - Reset" }, Titles(selector));
				// "link SET" matches only "Set Link Config", so the words are found in any order
				// and without regard to case.
				Ui.Get<TextBox>(selector, "txtSearch").Text = "link SET";
				Assert.Equal(new[] { "257 - Set Link Config" }, Titles(selector));
				Ui.Get<TextBox>(selector, "txtSearch").Text = "";

				Assert.True(selector.Select(typeof(GetLinkStatus), MessageTypes.Input));
				Assert.Equal(typeof(GetLinkStatus), selector.SelectedType);
				Assert.Equal(MessageTypes.Input, selector.SelectedSubType);
				Assert.Equal(1, changes);

				// Switching to hex changes only the titles; the selection stays and
				// SelectionChanged does not fire again.
				Ui.Get<CheckBox>(selector, "chkHex").Checked = true;
				Assert.Equal(new[] { "0x0101 - Set Link Config", "0x0102 - Get Link Status", "0x0200 - Reset" }, Titles(selector));
				Assert.Equal(typeof(GetLinkStatus), selector.SelectedType);
				Assert.Equal(1, changes);

				// Selecting by ID 0x0101 gives the Output form, and asking for the Input form of
				// the same type fails.
				Assert.True(selector.SelectMessageId(0x0101));
				Assert.Equal(typeof(SetLinkConfig), selector.SelectedType);
				Assert.Equal(MessageTypes.Output, selector.SelectedSubType);
				Assert.False(selector.Select(typeof(SetLinkConfig), MessageTypes.Input));
			}
		}
	}
}

/*
 * Carries the message, its header and type, the visibility and editability masks and three MAC
 * getters for property rows and field editors; StructureEditor copies it with narrowed masks.
 */
using TkMessages;
using AutoPacker;
using Utilities;

namespace SharedControls.RaldaVan
{
	public class RaldaVanInfo
	{
		public TkMessageBase MessageInstance { get; set; }
		public MessageTypes MessageType { get; set; }
		public PackAttributes ShownFieldsMask { get; set; }
		public PackAttributes EditableFieldsMask { get; set; }
		public TkMessageHeader MessageHeader { get; set; }
		public MacGetter OltMacGetter { get; set; }
		public MacGetter OnuMacGetter { get; set; }
		public MacGetter LinkMacGetter { get; set; }
	}
}

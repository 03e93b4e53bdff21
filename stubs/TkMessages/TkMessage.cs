// Stand-in for the maker's TkMessages library (not to be had): the message base class, the
// message header and the display and length attributes of message fields.
using System;
using OltMessages;

namespace TkMessages
{
	public abstract class TkMessageBase
	{
	}

	/// <summary>The header of a message; the Has… flags say which header fields it carries.</summary>
	public class TkMessageHeader
	{
		public TkMessageHeader()
		{
			HasMessageID = HasCorrelationTag = HasMessageLength = HasReturnCode = HasSequenceNumber = true;
		}

		public bool HasMessageID { get; set; }
		public bool HasCorrelationTag { get; set; }
		public bool HasMessageLength { get; set; }
		public bool HasReturnCode { get; set; }
		public bool HasSequenceNumber { get; set; }

		public ushort MessageID { get; set; }
		public ushort CorrelationTag { get; set; }
		public ushort MessageLength { get; set; }
		public ReturnCodes ReturnCode { get; set; }
		public ushort SequenceNumber { get; set; }
	}

	public enum DisplayModeInfo
	{
		Default,
		Hex
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class DisplayInfoAttribute : Attribute
	{
		public DisplayInfoAttribute(DisplayModeInfo info)
		{
			Info = info;
		}

		public DisplayModeInfo Info { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TkMaxLengthAttribute : Attribute
	{
		public TkMaxLengthAttribute(int max)
		{
			Max = max;
		}

		public int Max { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TkFixedLengthAttribute : Attribute
	{
		public TkFixedLengthAttribute(int length)
		{
			Length = length;
		}

		public int Length { get; private set; }
	}
}

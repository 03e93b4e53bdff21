/*
 * Sample message types for the tests. Each packed field carries a MessageField attribute whose
 * PackAttributes value marks it as Downstream, Upstream, Internal or AllAutomatic. Profile's three
 * subclasses each carry a byte ObjectClassifier, and UnknownProfile is flagged IsDefault.
 * SetLinkConfig gives most downstream fields starting values and sizes its two variable lists in
 * its constructor, while GetLinkStatus holds only upstream fields.
 */
using System;
using AutoPacker;
using TekHost;
using TkMessages;
using Utilities;

namespace SharedControls.Tests
{
	// Sample message classes, as a host's message library defines them.

	[Flags]
	public enum LinkFeatures : byte { None = 0, Fec = 1, Encryption = 2, Oam = 4 }

	public class QueueEntry
	{
		[MessageField(PackAttributes.AllAutomatic)] public byte Queue;
		[MessageField(PackAttributes.AllAutomatic)] public ushort Size;
	}

	public class TlvOption
	{
		[ClassifiedListStop((byte)0xFF)]
		[MessageField(PackAttributes.AllAutomatic)] public byte Kind;
		[MessageField(PackAttributes.AllAutomatic)] public byte Value;
	}

	public class Profile
	{
		[MessageField(PackAttributes.AllAutomatic)] public byte Kind;
	}

	[ObjectClassifier((byte)1)]
	public class RateProfile : Profile
	{
		[MessageField(PackAttributes.AllAutomatic)] public uint Rate;
	}

	[ObjectClassifier((byte)2)]
	public class DelayProfile : Profile
	{
		[MessageField(PackAttributes.AllAutomatic)] public ushort Delay;
	}

	/// <summary>
	/// Classifier 0 is the one flagged IsDefault, and this subclass adds no fields beyond Kind.
	/// </summary>
	[ObjectClassifier((byte)0, IsDefault = true)]
	public class UnknownProfile : Profile
	{
	}

	[TkMessageClassifier(0x0101, MessageTypes.Output)]
	public class SetLinkConfig : TkMessageBase
	{
		[MessageField(PackAttributes.Downstream)] public ushort LinkID = 7;
		[DisplayInfo(DisplayModeInfo.Hex), Comment("Flags of the link")]
		[MessageField(PackAttributes.Downstream)] public uint LinkFlags = 255;
		[TkFixedLength(4)]
		[MessageField(PackAttributes.Downstream)] public TkFixedList<byte> Key = new TkFixedList<byte>(4);
		[MessageField(PackAttributes.Downstream)] public TkCountListU8<byte> Payload = new TkCountListU8<byte>();
		[MessageField(PackAttributes.Downstream)] public TkIpV4Addr HostIP = TkIpV4Addr.Parse("10.0.0.1");
		[MessageField(PackAttributes.Downstream)] public TkIpV6Addr HostIPv6 = TkIpV6Addr.Parse("fe80::1");
		[MessageField(PackAttributes.Downstream)] public TkMacAddr OnuMAC = TkMacAddr.Parse("00:11:22:33:44:55");
		[MessageField(PackAttributes.Downstream)] public LinkFeatures Features = LinkFeatures.Fec;
		/// <summary>
		/// The list is built with 8, but the constructor below resizes it to 2 entries.
		/// </summary>
		[MessageField(PackAttributes.Downstream)] public TkCountListU8<QueueEntry> Queues = new TkCountListU8<QueueEntry>(8);
		[MessageField(PackAttributes.Downstream)] public TkContinuousList<TlvOption> Options = new TkContinuousList<TlvOption>(4);
		[MessageField(PackAttributes.Downstream)] public TkFixedList<ushort> Slots = new TkFixedList<ushort>(2);
		/// <summary>
		/// This is a plain Profile rather than one of the classified subclasses.
		/// </summary>
		[MessageField(PackAttributes.Downstream)] public Profile Profile = new Profile();
		[MessageField(PackAttributes.Upstream)] public ushort Status;
		[MessageField(PackAttributes.Internal)] public byte Internal;

		public SetLinkConfig()
		{
			// After these two resizes, each new message starts with two QueueEntry items and one
			// TlvOption.
			Queues.Resize(2);
			Options.Resize(1);
		}
	}

	[TkMessageClassifier(0x0102, MessageTypes.Input)]
	public class GetLinkStatus : TkMessageBase
	{
		[MessageField(PackAttributes.Upstream)] public ushort Status;
		/// <summary>
		/// This negative starting value makes the signed upstream field nonzero.
		/// </summary>
		[MessageField(PackAttributes.Upstream)] public short Offset = -5;
	}
}

/*
 * In-memory implementations of the ONU panel interfaces: queue sets backed by byte lists, a
 * queue-info object with fixed limits, and plain rule, clause, field-selector and port records.
 * The queue-info's usage and remaining figures are summed from its Links and Ports lists each time
 * they are read, and nothing is cached. Tests can therefore change those lists in place and the
 * next call sees the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharedControls.Panels;

namespace SharedControls.Tests
{
	// The host's side of the ONU panels: plain implementations of the interfaces they are handed.

	class QueueSet : IQueueSet
	{
		public IList<byte> Sizes { get; set; }
	}

	class QueueSetList : List<IQueueSet>, IQueueSetList
	{
		/// <summary>
		/// Each array becomes its own queue set over a new list made by ToList, so later edits to
		/// Sizes never write back into the arrays passed in.
		/// </summary>
		public QueueSetList(params byte[][] sets)
		{
			foreach (byte[] sizes in sets)
				Add(CreateQueueSet(sizes.ToList()));
		}

		public IQueueSet CreateQueueSet(IList<byte> list)
		{
			return new QueueSet { Sizes = list };
		}
	}

	class QueueInfo : IOnuQueueInfo
	{
		public IQueueSetList Links { get; set; }
		public IQueueSetList Ports { get; set; }
		public ushort ProductId { get; set; }
		public uint NumPorts { get; set; }
		public uint MaxLinks { get { return 4; } }
		public uint MaxUpQueues { get { return 8; } }
		public uint MaxUpQueuesPerLink { get { return 4; } }
		public uint MaxDownQueues { get { return 8; } }
		public uint MaxDownQueuesPerPort { get { return 4; } }
		public uint MaxUpQueueSize { get { return 200; } }
		public uint MaxDownQueueSize { get { return 100; } }
		public uint UpIncrement { get { return 1; } }
		public uint DownIncrement { get { return 1; } }
		public uint MaxUpBufferSize { get { return 600; } }
		public uint MaxDownBufferSize { get { return 300; } }

		static uint Sum(IQueueSet set) { return (uint)set.Sizes.Sum(b => b); }
		public uint GetUpstreamBufferUsed() { return (uint)Links.Sum(l => Sum(l)); }
		public uint GetDownstreamBufferUsed() { return (uint)Ports.Sum(p => Sum(p)); }
		/// <summary>
		/// A negative index stands for no selection and reports 0 instead of indexing the list.
		/// </summary>
		public uint GetDownstreamBufferUsed(int port) { return port < 0 ? 0 : Sum(Ports[port]); }
		/// <summary>
		/// Both sides are cast to int so an over-full configuration gives a negative remainder
		/// rather than wrapping as uint would: link 0 at three 255-byte queues plus link 1's 150
		/// gives 600 − 915 = −315.
		/// </summary>
		public int GetMaxRemainingUpstreamBuffer() { return (int)MaxUpBufferSize - (int)GetUpstreamBufferUsed(); }
		public int GetMaxRemainingDownstreamBuffer() { return (int)MaxDownBufferSize - (int)GetDownstreamBufferUsed(); }
		/// <summary>
		/// The downstream buffer is split evenly by port: 300 over NumPorts 2 leaves port 0 (50 +
		/// 100) with 0 and port 1 (4 × 25) with 50. NumPorts of 0 throws DivideByZeroException from
		/// the integer division.
		/// </summary>
		public int GetMaxRemainingDownstreamBuffer(int port) { return (int)(MaxDownBufferSize / NumPorts) - (int)GetDownstreamBufferUsed(port); }
		public uint GetUpQueuesUsed() { return (uint)Links.Sum(l => l.Sizes.Count); }
		public uint GetUpQueuesUsed(int link) { return link < 0 ? 0 : (uint)Links[link].Sizes.Count; }
		public uint GetDownQueuesUsed() { return (uint)Ports.Sum(p => p.Sizes.Count); }
		public uint GetDownQueuesUsed(int port) { return port < 0 ? 0 : (uint)Ports[port].Sizes.Count; }
		public int GetUpQueuesAvailable() { return (int)MaxUpQueues - (int)GetUpQueuesUsed(); }
		/// <summary>
		/// The smaller of the free queues overall and those left on this link. With the sample
		/// data, link 0 gets min(8 − 5, 4 − 2) = 2 and link 1 gets min(3, 4 − 3) = 1.
		/// </summary>
		public int GetUpQueuesAvailable(int link) { return link < 0 ? 0 : Math.Min(GetUpQueuesAvailable(), (int)MaxUpQueuesPerLink - Links[link].Sizes.Count); }
		public int GetDownQueuesAvailable() { return (int)MaxDownQueues - (int)GetDownQueuesUsed(); }
		public int GetDownQueuesAvailable(int port) { return port < 0 ? 0 : Math.Min(GetDownQueuesAvailable(), (int)MaxDownQueuesPerPort - Ports[port].Sizes.Count); }
	}

	class Clause : IOnuRuleClause
	{
		public byte FieldSelect { get; set; }
		public ulong MatchValue { get; set; }
		public FilterOperator Operator { get; set; }
	}

	class Rule : IOnuRule
	{
		public Rule() { Clauses = new List<IOnuRuleClause>(); }
		public Rule(OnuRuleAction action, ushort parameter) : this() { Action = action; ActionParameter = parameter; }
		public OnuRuleFlags Flags { get; set; }
		public byte Precedence { get; set; }
		public OnuRuleAction Action { get; set; }
		public ushort ActionParameter { get; set; }
		public IList<IOnuRuleClause> Clauses { get; set; }
		public string ToString(IOnuPortInfo info) { return OnuRuleCommon.GetDescription(this, info); }

		/// <summary>
		/// MemberwiseClone copies the scalar properties, then the clause list is rebuilt from fresh
		/// Clause objects so editing the copy's clauses leaves the original's untouched. Every
		/// clause in the copy is a Clause, whatever type the source held.
		/// </summary>
		public object Clone()
		{
			var copy = (Rule)MemberwiseClone();
			copy.Clauses = Clauses.Select(c => (IOnuRuleClause)new Clause { FieldSelect = c.FieldSelect, MatchValue = c.MatchValue, Operator = c.Operator }).ToList();
			return copy;
		}
	}

	class RuleList : List<IOnuRule>, IOnuRuleList
	{
	}

	class RuleCollection : Dictionary<ushort, IOnuRuleList>, IOnuRuleCollection
	{
		/// <summary>
		/// Wraps the given rules in a new RuleList because the dictionary stores IOnuRuleList. The
		/// rules themselves are shared, not copied, and a repeated key throws from Dictionary.Add.
		/// </summary>
		public void Add(ushort key, IList<IOnuRule> value)
		{
			var list = new RuleList();
			list.AddRange(value);
			base.Add(key, list);
		}
	}

	class FieldSelector : IOnuFieldSelector
	{
		public string Name;
		public byte ReferenceCount { get; set; }
		public byte LayerSelect { get; set; }
		public byte DWordOffset { get; set; }
		public byte BitOffset { get; set; }
		public byte BitWidth { get; set; }
		public string ToString(int index) { return Name; }
	}

	class OnuInfo : IOnuInfo
	{
		public ushort ProductId { get; set; }
		/// <summary>
		/// Recounted from Ports on every read, counting only User ports.
		/// </summary>
		public ushort NumUserPorts { get { return (ushort)Ports.Count(p => p.PortType == PortType.User); } }
		public IList<IOnuPortInfo> Ports { get; set; }
	}

	class PortInfo : IOnuPortInfo
	{
		public IOnuInfo Onu { get; set; }
		public ushort PortNum { get; set; }
		public PortType PortType { get; set; }
		public IList<IOnuFieldSelector> Fields { get; set; }
	}
}

// Stand-in for the maker's TekHost library (not to be had): the attribute that ties a message
// class to its message ids, and the lookups from an id to its class.
using System;
using System.Linq;
using AutoPacker;

namespace TekHost
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class TkMessageClassifierAttribute : Attribute
	{
		public TkMessageClassifierAttribute(ushort messageID, MessageTypes assocType)
		{
			MessageID = messageID;
			AssocType = assocType;
		}

		public ushort MessageID { get; private set; }
		public MessageTypes AssocType { get; private set; }

		/// <summary>The loaded class that carries the id, or null for an unknown id.</summary>
		public static Type GetMessageType(ushort messageID)
		{
			return Find(messageID).Select(f => f.Type).FirstOrDefault();
		}

		/// <summary>The kind of message the id stands for, or NULL for an unknown id.</summary>
		public static MessageTypes GetAssocType(ushort messageID)
		{
			return Find(messageID).Select(f => f.Attribute.AssocType).FirstOrDefault();
		}

		private static System.Collections.Generic.IEnumerable<Found> Find(ushort messageID)
		{
			return from t in LoadedTypes.All()
				   from TkMessageClassifierAttribute a in t.GetCustomAttributes(typeof(TkMessageClassifierAttribute), false)
				   where a.MessageID == messageID
				   select new Found { Type = t, Attribute = a };
		}

		private class Found
		{
			public Type Type;
			public TkMessageClassifierAttribute Attribute;
		}
	}
}

// Stand-in for the maker's TkMessages library (not to be had): the list types of message fields.
// Every step from a list type down to TkList<T> is generic.
using System;
using System.Collections;
using System.Collections.Generic;

namespace TkMessages
{
	public class TkList<T> : IEnumerable<T>
	{
		protected readonly List<T> items = new List<T>();

		public int Count
		{
			get { return items.Count; }
		}

		public T this[int index]
		{
			get { return items[index]; }
			set { items[index] = value; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>Lists of the same type are equal when they hold equal items in the same order.</summary>
		public override bool Equals(object obj)
		{
			var other = obj as TkList<T>;
			return other != null && other.GetType() == GetType() && System.Linq.Enumerable.SequenceEqual(items, other.items);
		}

		public override int GetHashCode()
		{
			return items.Count;
		}

		/// <summary>A new slot: a new instance for a class element type, else the default.</summary>
		protected static T NewItem()
		{
			Type type = typeof(T);
			if (type.IsClass && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
				return (T)Activator.CreateInstance(type);
			return default(T);
		}
	}

	/// <summary>A list of exactly the count it was made with.</summary>
	public class TkFixedList<T> : TkList<T>
	{
		public TkFixedList(int count)
		{
			for (int i = 0; i < count; i++)
				items.Add(NewItem());
		}
	}

	/// <summary>A list whose length can change, up to MaxLength (0 when not known).</summary>
	public class TkVariableList<T> : TkList<T>
	{
		public TkVariableList()
		{
		}

		public TkVariableList(int maxLength)
		{
			MaxLength = maxLength;
		}

		public int MaxLength { get; private set; }

		public void Resize(int newLength)
		{
			if (newLength < items.Count)
				items.RemoveRange(newLength, items.Count - newLength);
			while (items.Count < newLength)
				items.Add(NewItem());
		}
	}

	/// <summary>A variable list packed after its count.</summary>
	public class TkCountList<T> : TkVariableList<T>
	{
		public TkCountList() { }
		public TkCountList(int maxLength) : base(maxLength) { }
	}

	/// <summary>A variable list packed to the end of the message.</summary>
	public class TkContinuousList<T> : TkVariableList<T>
	{
		public TkContinuousList() { }
		public TkContinuousList(int maxLength) : base(maxLength) { }
	}

	public class TkCountListU8<T> : TkCountList<T>
	{
		public TkCountListU8() { }
		public TkCountListU8(int maxLength) : base(maxLength) { }
	}

	public class TkCountListU16<T> : TkCountList<T>
	{
		public TkCountListU16() { }
		public TkCountListU16(int maxLength) : base(maxLength) { }
	}

	public class TkCountListU32<T> : TkCountList<T>
	{
		public TkCountListU32() { }
		public TkCountListU32(int maxLength) : base(maxLength) { }
	}
}

// Stand-in for the maker's Utilities library (not to be had): a message class's fields in the
// order they are packed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Utilities
{
	public static class FieldGetter
	{
		/// <summary>Instance fields in declaration order, those of base classes first.</summary>
		public static List<FieldInfo> GetFieldsInDeclareOrder(Type type)
		{
			var chain = new List<Type>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				chain.Insert(0, t);
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			return chain.SelectMany(t => t.GetFields(flags).OrderBy(f => f.MetadataToken)).ToList();
		}
	}
}

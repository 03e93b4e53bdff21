// Stand-in for the maker's AutoPacker library (not to be had): the message kinds and the
// attributes that describe how message fields are packed and classified.
using System;
using System.Collections.Generic;
using System.Linq;
using Utilities;

namespace AutoPacker
{
	/// <summary>
	/// A message's direction, as the pack bits its fields must carry to take part: a field is in a
	/// message when its PackAttributes share a bit with the message type.
	/// </summary>
	[Flags]
	public enum MessageTypes
	{
		NULL = 0,
		Output = PackAttributes.ID | PackAttributes.Downstream | PackAttributes.Internal | PackAttributes.PackRequest | PackAttributes.Request | PackAttributes.PackDownstream,
		Input = PackAttributes.ID | PackAttributes.Upstream | PackAttributes.Internal | PackAttributes.Response | PackAttributes.Results
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class MessageFieldAttribute : Attribute
	{
		public MessageFieldAttribute(PackAttributes packAttribute)
		{
			PackAttribute = packAttribute;
		}

		public PackAttributes PackAttribute { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class CommentAttribute : Attribute
	{
		public CommentAttribute(string comment)
		{
			Comment = comment;
		}

		public string Comment { get; private set; }
	}

	/// <summary>Marks the element field whose value EndOfListClassifier ends a list.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ClassifiedListStopAttribute : Attribute
	{
		public ClassifiedListStopAttribute(object endOfListClassifier)
		{
			EndOfListClassifier = endOfListClassifier;
		}

		public object EndOfListClassifier { get; private set; }
	}

	public class TypeAndClassifier
	{
		public Type toType;
		public object classifier;
	}

	/// <summary>
	/// Marks a class as one classified form of its base class, told apart by Classifier; the one
	/// marked IsDefault stands for values no other form claims.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ObjectClassifierAttribute : Attribute
	{
		public ObjectClassifierAttribute(object classifier)
		{
			Classifier = classifier;
		}

		public object Classifier { get; private set; }
		public bool IsDefault { get; set; }

		/// <summary>The loaded classes derived directly from type that carry this attribute.</summary>
		public static IEnumerable<TypeAndClassifier> GetClassifiedTypesFor(Type type)
		{
			return from t in LoadedTypes.All()
				   where t.BaseType == type
				   from ObjectClassifierAttribute a in t.GetCustomAttributes(typeof(ObjectClassifierAttribute), false)
				   select new TypeAndClassifier { toType = t, classifier = a.Classifier };
		}
	}

	/// <summary>The types of the loaded assemblies, gathered again when an assembly loads.</summary>
	internal static class LoadedTypes
	{
		private static Type[] types = new Type[0];
		private static int assemblyCount;

		public static IEnumerable<Type> All()
		{
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (assemblies.Length != assemblyCount)
			{
				types = assemblies.SelectMany(Types).ToArray();
				assemblyCount = assemblies.Length;
			}
			return types;
		}

		private static IEnumerable<Type> Types(System.Reflection.Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
		}
	}
}

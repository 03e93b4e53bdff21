// Stand-in for the maker's Utilities library (not to be had): an object shown in a list under a
// name of its own.
namespace Utilities
{
	public class NamedObject<T>
	{
		private readonly string name;

		public NamedObject(T obj, string name)
		{
			Object = obj;
			this.name = name;
		}

		public T Object { get; private set; }

		public override string ToString()
		{
			return name;
		}
	}
}

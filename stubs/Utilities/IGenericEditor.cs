// Stand-in for the maker's Utilities library (not to be had): the typed editor interface.
namespace Utilities
{
	public interface IGenericEditor<T>
	{
		T Value { get; set; }
	}
}

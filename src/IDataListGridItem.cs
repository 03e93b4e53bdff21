/*
 * Lets an item supply its cell text, given a grid title and column index.
 */
namespace SharedControls
{
    public interface IDataListGridItem
    {
        string GetItemText( string gridTitle, int columnIndex );
    }
}

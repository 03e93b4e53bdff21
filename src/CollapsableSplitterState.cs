/*
 * Lists four splitter states: collapsed, expanded, and the two transitions between them.
 */
namespace SharedControls
{
    public enum CollapsableSplitterState
    {
        Collapsed,
        Expanding,
        Expanded,
        Collapsing
    }
}

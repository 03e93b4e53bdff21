/*
 * Lists five visual style choices, numbered 0 to 4 by default.
 */
namespace SharedControls
{
    public enum CollapsableSplitterVisualStyles
    {
        Mozilla, 
        XP, 
        Win9x,
        DoubleDots,
        Lines 
    }
}

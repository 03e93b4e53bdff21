/*
 * Tree view that blanks out background-erase messages before default handling, so redraws skip the
 * erase step that causes flicker.
 */
using System.Windows.Forms;

namespace SharedControls
{
    public class FlickerFreeTreeView : TreeView
    {
        const int WM_ERASEBKGND = 0x14;

        public FlickerFreeTreeView() { }

	    protected override void WndProc(ref Message m)
	    {
		    if (m.Msg == WM_ERASEBKGND)
		    {
			    m.Msg = 0;
		    }
		    base.WndProc (ref m);
	    }
    }
}

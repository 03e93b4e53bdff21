/*
 * Declares a parameterless delegate that returns a sequence of ToolStripMenuItem objects.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SharedControls
{
    public delegate IEnumerable<ToolStripMenuItem> CollapsableLogMenuItemGetter();
}

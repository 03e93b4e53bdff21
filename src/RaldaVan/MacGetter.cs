/*
 * Parameterless delegate returning a list of TkMessages.TkMacAddr values.
 */
using System.Collections.Generic;

namespace SharedControls.RaldaVan
{
    public delegate IList<TkMessages.TkMacAddr> MacGetter();
}

/*
 * Flags enum where None is zero and Volatile, value 1, is the only bit.
 */
using System;

namespace SharedControls.Panels
{
    [Flags]
    public enum OnuRuleFlags
    {
        None = 0,
        Volatile = 1
    }
}

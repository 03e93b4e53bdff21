/*
 * Cloneable rule with flags, a precedence, an action and its 16-bit parameter, and a list of
 * clauses. It renders as text relative to a given port.
 */
using System.Collections.Generic;
using System;
namespace SharedControls.Panels
{
    public interface IOnuRule : ICloneable
    {
        OnuRuleFlags Flags
        {
            get;
            set;
        }

        byte Precedence
        {
            get;
            set;
        }

        OnuRuleAction Action
        {
            get;
            set;
        }

        ushort ActionParameter
        {
            get;
            set;
        }

        IList<IOnuRuleClause> Clauses
        {
            get;
            set;
        }

        string ToString( IOnuPortInfo info );
    }
}

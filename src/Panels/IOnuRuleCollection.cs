/*
 * Rule lists keyed by ushort, with an Add that takes a plain IList<IOnuRule>.
 */
using System.Collections.Generic;
namespace SharedControls.Panels
{
    public interface IOnuRuleCollection : IDictionary<ushort, IOnuRuleList>
    {
        void Add( ushort key, IList<IOnuRule> value );
    }
}

/*
 * Names a list of IOnuRule and adds no members of its own.
 */
using System.Collections.Generic;
namespace SharedControls.Panels
{
    public interface IOnuRuleList : IList<IOnuRule>
    {
    }
}

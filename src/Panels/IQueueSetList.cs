/*
 * A list of queue sets that can also build a new set from a byte list.
 */
using System.Collections.Generic;
namespace SharedControls.Panels
{
    public interface IQueueSetList : IList<IQueueSet>
    {
        IQueueSet CreateQueueSet( IList<byte> list );
    }
}

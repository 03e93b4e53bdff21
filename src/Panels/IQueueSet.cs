/*
 * A queue set holds a settable list of byte-sized queue sizes.
 */
using System.Collections.Generic;
namespace SharedControls.Panels
{
    public interface IQueueSet
    {
        IList<byte> Sizes
        {
            get;
            set;
        }
    }
}

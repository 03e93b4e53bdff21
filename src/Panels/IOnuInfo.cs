/*
 * Groups a settable product id and port list with a read-only count of user ports.
 */
using System.Collections.Generic;
namespace SharedControls.Panels
{
    public interface IOnuInfo
    {
        ushort ProductId
        {
            get;
            set;
        }

        ushort NumUserPorts
        {
            get;
        }

        IList<IOnuPortInfo> Ports
        {
            get;
            set;
        }
    }
}

/*
 * Port record that points back to its IOnuInfo and holds a port number, a PortType and a settable
 * list of field selectors.
 */
using System.Collections.Generic;

namespace SharedControls.Panels
{
    public interface IOnuPortInfo
    {
        IOnuInfo Onu
        {
            get;
            set;
        }

        ushort PortNum
        {
            get;
            set;
        }

        PortType PortType
        {
            get;
            set;
        }

        IList<IOnuFieldSelector> Fields
        {
            get;
            set;
        }
    }
}

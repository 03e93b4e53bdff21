/*
 * A field editor that claims only TkIpV6Addr fields and turns text into an address with
 * TkIpV6Addr.Parse.
 */
using System;
using System.Reflection;
using TkMessages;

namespace SharedControls.RaldaVan.Fields
{
    public class IPv6AddressEditor : RaldaVanField
    {
        public IPv6AddressEditor(RaldaVanInfo info, FieldInfo field, int listIndex, bool? forceReadOnly)
            : base(info, field, listIndex, forceReadOnly)
        {
        }

        public override bool CanEditType
        {
            get
            {
                return Type == typeof(TkIpV6Addr);
            }
        }

        public override object ConvertFromString(string str)
        {
            try
            {
                // Any exception from Parse is swallowed and reported as null.
                return TkIpV6Addr.Parse(str);
            }
            catch
            {
                return null;
            }
        }
    }
}

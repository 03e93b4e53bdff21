/*
 * Edits fields or list elements of type TkIpV4Addr as text: CanEditType accepts only that type,
 * and TkIpV4Addr.Parse reads the text, with any parse exception giving null.
 */
using System;
using TkMessages;

namespace SharedControls.RaldaVan.Fields
{
    public class IPv4AddressEditor : RaldaVanField
    {
        public IPv4AddressEditor(
            RaldaVanInfo info,
            System.Reflection.FieldInfo field,
            int listIndex,
            bool? forceReadOnly
        )
            : base(info, field, listIndex, forceReadOnly)
        { }

        public override bool CanEditType
        {
            get { return (Type == typeof(TkIpV4Addr)); }
        }

        public override object ConvertFromString(string str)
        {
            try
            {
                return TkIpV4Addr.Parse(str);
            }
            catch
            {
                return null;
            }
        }
    }
}

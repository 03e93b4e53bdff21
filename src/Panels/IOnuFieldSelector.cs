/*
 * A field selector made of five byte settings: reference count, layer select, dword offset, bit
 * offset and bit width. An indexed ToString overload sits beside these.
 */
namespace SharedControls.Panels
{
    public interface IOnuFieldSelector
    {
        byte ReferenceCount
        {
            get;
            set;
        }

        byte LayerSelect
        {
            get;
            set;
        }

        byte DWordOffset
        {
            get;
            set;
        }

        byte BitOffset
        {
            get;
            set;
        }

        byte BitWidth
        {
            get;
            set;
        }

        string ToString( int index );
    }
}

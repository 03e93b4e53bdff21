/*
 * Two port kinds, Epon = 0 and User = 1; OnuPortMapControl shows downstream for Epon.
 */
namespace SharedControls
{
    public enum PortType
    {
        Epon,
        User
    }
}

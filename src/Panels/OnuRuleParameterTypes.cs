/*
 * Four parameter kinds, None through Cos, numbered 0 to 3 by default.
 */
namespace SharedControls.Panels
{
    public enum OnuRuleParameterTypes
    {
        None,
        QueueDestination,
        Vid,
        Cos
    }
}

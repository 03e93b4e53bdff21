/*
 * Exposes a settable string array holding an object's localizable values.
 */
namespace SharedControls
{
    public interface ILocalizable
    {
        string[] LocalizableValues { get; set; }
    }
}

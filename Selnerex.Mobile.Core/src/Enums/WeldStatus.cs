/*
 * Weld states starting at 4: SCHEDULED is 4 through RELEASED at 7.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum WeldStatus
    {
        SCHEDULED = 4,
        TEMPLATED,
        WELDED,
        RELEASED
    }
}

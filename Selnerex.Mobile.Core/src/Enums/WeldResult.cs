/*
 * Weld outcomes valued 1 to 3, from APPROVED to REJECTED.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum WeldResult
    {
        APPROVED = 1,
        WITH_OBSERVATION,
        REJECTED
    }
}

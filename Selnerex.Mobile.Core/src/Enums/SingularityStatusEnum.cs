/*
 * Singularity states valued 1 to 3: Identified, Repared, InProgress.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum SingularityStatusEnum
    {
        Identified = 1,
        Repared = 2,
        InProgress = 3
    }
}

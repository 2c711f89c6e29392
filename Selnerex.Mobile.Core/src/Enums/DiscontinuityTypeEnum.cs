/*
 * Discontinuity kinds numbered 1 to 7, with Index set apart at 99.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum DiscontinuityTypeEnum
    {
        Horizontal = 1,
        Vertical = 2,
        ObliqueRight = 3,
        ObliqueLeft = 4,
        Star = 5,
        Pore = 6,
        Break = 7,
        Index = 99
    }
}

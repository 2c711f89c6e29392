/*
 * Cell kinds: Cell is 1, so PreviousMeasurement is 2.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum CellTypeEnum
    {
        Cell = 1,
        PreviousMeasurement
    }
}

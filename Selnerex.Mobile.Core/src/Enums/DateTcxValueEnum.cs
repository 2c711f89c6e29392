/*
 * Five date value selectors with no explicit numbers, so they run from 0 to 4.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum DateTcxValueEnum
    {
        DateTccValue,
        DateTclValue,
        DateTceValue,
        DateTccPnValue,
        DateTclPnValue
    }
}

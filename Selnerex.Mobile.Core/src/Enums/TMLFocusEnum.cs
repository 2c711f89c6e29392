/*
 * TML focus directions: Right is 1 and Down is 2.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum TMLFocusEnum
    {
        Right = 1,
        Down = 2
    }
}

/*
 * Device operating systems: Android is 1 and Ios is 2.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum DeviceOs
    {
        Android = 1,
        Ios = 2
    }
}

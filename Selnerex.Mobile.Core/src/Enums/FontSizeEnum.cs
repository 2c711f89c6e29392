/*
 * Five font sizes starting from Default at 0; IFormsHelper turns each into an int.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum FontSizeEnum
    {
        Default,
        Small,
        Medium,
        Large,
        ExtraLarge
    }
}

/*
 * Font styles passed to IFormsHelper: Bold is 0, None 1, Italic 2.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum FontAttributesEnum
    {
        Bold,
        None,
        Italic
    }
}

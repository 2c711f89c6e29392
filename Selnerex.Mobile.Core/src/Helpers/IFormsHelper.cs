/*
 * Turns core values into UI values: an int into a grid length object, font attributes into an
 * object, and a font size into an int.
 */
using Selnerex.Mobile.Core.Enums;

namespace Selnerex.Mobile.Core.Helpers
{
    public interface IFormsHelper
    {
        object ConvertIntToGridLength(int value);
        object GetFontAttributesEnum(FontAttributesEnum fontAttributes);
        int GetFontSizeEnum(FontSizeEnum fontSize);
    }
}

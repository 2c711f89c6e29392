/*
 * Converts the layout and font values used in shared code into Xamarin.Forms types. The results go
 * back as object or int, so callers need not reference Xamarin.Forms.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Xamarin.Forms;

namespace Selnerex.Mobile.Helpers
{
    /// <summary>
    /// Turns the shared layout and font values into Xamarin.Forms ones: star column widths, font attributes and the
    /// platform's named label sizes.
    /// </summary>
    public class FormsHelper : IFormsHelper
    {
        public object ConvertIntToGridLength(int value)
        {
            // A star width shares space by proportion: a column of 2 takes twice the width of a
            // column of 1.
            return new GridLength(value, GridUnitType.Star);
        }

        public object GetFontAttributesEnum(FontAttributesEnum fontAttributes)
        {
            // Only Bold and Italic map to an attribute; every other value gives
            // FontAttributes.None.
            switch (fontAttributes)
            {
                case FontAttributesEnum.Bold:
                    return FontAttributes.Bold;
                case FontAttributesEnum.Italic:
                    return FontAttributes.Italic;
                default:
                    return FontAttributes.None;
            }
        }

        public int GetFontSizeEnum(FontSizeEnum fontSize)
        {
            // ExtraLarge maps to NamedSize.Title, and any value outside the four listed gives
            // NamedSize.Default.
            var namedSize = fontSize == FontSizeEnum.Small ? NamedSize.Small
                : fontSize == FontSizeEnum.Medium ? NamedSize.Medium
                : fontSize == FontSizeEnum.Large ? NamedSize.Large
                : fontSize == FontSizeEnum.ExtraLarge ? NamedSize.Title
                : NamedSize.Default;
            // The platform returns a Label size as a double; the cast to int drops any fraction,
            // so a size of 14.5 becomes 14.
            return (int)Device.GetNamedSize(namedSize, typeof(Label));
        }
    }
}

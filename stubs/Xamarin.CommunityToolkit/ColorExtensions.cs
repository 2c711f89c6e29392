// Stands in for Xamarin.CommunityToolkit's Color extensions (only ToHexRgbString is called), and
// keeps the UI.Views.Options namespace that one page imports without using.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Extensions
{
    /// <summary>
    /// Colour to text.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// "#RRGGBB", upper-case hex, alpha left out.
        /// </summary>
        public static string ToHexRgbString(this Color c)
        {
            return $"#{ToByte(c.R):X2}{ToByte(c.G):X2}{ToByte(c.B):X2}";
        }

        private static int ToByte(double component)
        {
            return (int)System.Math.Round(component * 255);
        }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    /// <summary>
    /// Keeps the namespace; no member of it is called.
    /// </summary>
    internal class ToastOptions
    {
    }
}

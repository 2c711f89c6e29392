using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Search bar drawn without the platform underline and frame.
    /// </summary>
    public class CustomSearchBar : SearchBar
    {
    }
}

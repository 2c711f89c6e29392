using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Tabbed page whose tab bar the platform renderer styles (bottom bar, icons).
    /// </summary>
    public class ExtendedTabbedPage : TabbedPage
    {
    }
}

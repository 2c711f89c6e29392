/*
 * Code-behind for a popup page whose content comes from XAML compiled at build time.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeldingFilterPopupPage : PopupPage
    {
        public WeldingFilterPopupPage()
        {
            // Builds the XAML-declared content; without this call the popup shows nothing.
            InitializeComponent();
        }
    }
}

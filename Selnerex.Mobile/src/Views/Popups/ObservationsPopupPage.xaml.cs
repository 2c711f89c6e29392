/*
 * A popup page whose compiled XAML layout binds to a DraftTMLViewModel obtained from the view
 * model locator.
 */
using Rg.Plugins.Popup.Pages;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms.Xaml;
using Selnerex.Mobile.Resources;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ObservationsPopupPage : PopupPage
    {
        public ObservationsPopupPage()
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so the XAML bindings resolve against this view
            // model once the elements exist.
            BindingContext = ViewModelLocator.Resolve<DraftTMLViewModel>();
        }
    }
}

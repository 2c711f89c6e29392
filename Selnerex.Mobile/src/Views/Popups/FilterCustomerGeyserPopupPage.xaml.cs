/*
 * Shows a popup page built from compiled XAML, with its bindings served by a view model resolved
 * from the locator when the page is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Settings;
using Selnerex.Mobile.Helpers;
using Rg.Plugins.Popup.Animations;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Core.ViewModels;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterCustomerGeyserPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public FilterCustomerGeyserPopupPage()
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against this view model once it is assigned
            // here.
            BindingContext = ViewModelLocator.Resolve<CostumerWhatsHappeningGeyserViewModel>();
        }
    }
}

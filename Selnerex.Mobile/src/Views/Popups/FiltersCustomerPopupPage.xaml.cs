/*
 * Builds a popup page from compiled XAML and binds it to a view model taken from the locator when
 * the page is created.
 */
namespace Selnerex.Mobile.Views.Popups
{
    using global::Rg.Plugins.Popup.Pages;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using Selnerex.Mobile.Core.ViewModels;
    using Selnerex.Mobile.Core.ViewModels.Base;


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FiltersCustomerPopupPage : PopupPage
    {
        public FiltersCustomerPopupPage()
        {
            InitializeComponent();
            // The page and its child elements inherit this binding context, so XAML bindings read
            // from this instance unless they set their own source.
            BindingContext = ViewModelLocator.Resolve<CostumerWhatHappeningViewModel>();
        }
    }
}

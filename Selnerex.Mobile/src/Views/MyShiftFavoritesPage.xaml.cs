/*
 * Binds the page to a resolved MyShiftViewModel and runs its equipment search command from a
 * text-changed handler.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyShiftFavoritesPage : ContentPage
    {
        private MyShiftViewModel _viewModel;
        public MyShiftFavoritesPage()
        {
            InitializeComponent();
            // The view model is also kept in a field, so the handler can reach it without casting
            // BindingContext.
            BindingContext = _viewModel = ViewModelLocator.Resolve<MyShiftViewModel>();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        private void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Nothing runs if resolution returned null.
            _viewModel?.SearchEquipmentCommand.Execute(null);
        }
    }
}

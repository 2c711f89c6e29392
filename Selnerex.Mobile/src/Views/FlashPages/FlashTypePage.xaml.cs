/*
 * Shows a page bound to a resolved FlashTypeViewModel, which is told to load its flashes when the
 * page is built, and keeps the FlashList collection from holding a selection.
 */
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlashTypePage : ContentPage
    {
        FlashTypeViewModel _viewModel;
        public FlashTypePage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            // One resolved instance serves as both the binding source and the target of
            // LoadFlashes.
            BindingContext = _viewModel = ViewModelLocator.Resolve<FlashTypeViewModel>();
            _viewModel.LoadFlashes();
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same item be chosen again later.
            FlashList.SelectedItem = null;
        }
    }
}

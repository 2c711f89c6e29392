/*
 * Xamarin.Forms page that keeps its content within the iOS safe area and binds itself to a new
 * FileCaptionViewModel.
 */
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileCaptionPage : ContentPage
    {
        private FileCaptionViewModel _viewModel;        
        public FileCaptionPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            // The field and BindingContext hold the same instance, so code using the field reaches
            // the bound view model.
            BindingContext = _viewModel = new FileCaptionViewModel();
        }        
    }
}

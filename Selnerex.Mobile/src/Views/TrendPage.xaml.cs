/*
 * Code-behind for a Xamarin.Forms page that keeps its content inside the iOS safe area and binds
 * its XAML to a new TrendViewModel.
 */
using Acr.UserDialogs;
using Selnerex.Mobile.Core.ViewModels;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrendPage : ContentPage
    {

        TrendViewModel _viewModel = null;

        public TrendPage()
        {
            InitializeComponent();
            // This is an iOS-specific setting, so other platforms keep their default layout.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            
            this.BindingContext = _viewModel = new TrendViewModel();
        }
    }
}

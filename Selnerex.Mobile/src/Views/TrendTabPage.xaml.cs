using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Views
{
    /// <summary>
    /// Trend and remaining life of the TML point chosen in the 3D viewer's context menu, which
    /// sends it as "SelectedPoint3dInTrendTab" once this page is shown. Both tabs show the trend
    /// tab's view model.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrendTabPage : Controls.ExtendedTabbedPage
    {
        private readonly TrendViewModel _viewModel;

        public TrendTabPage()
        {
            InitializeComponent();
            this.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

            _viewModel = (TrendViewModel)Trend.BindingContext;
            Children.Add(new RemainingLifePage(_viewModel));

            MessengerService.Subscribe<TmlPointVisor3dValue>(this, "SelectedPoint3dInTrendTab", point =>
            {
                MessengerService.Unsubscribe<TmlPointVisor3dValue>(this, "SelectedPoint3dInTrendTab");
                _viewModel.LoadPoint(point);
            });
        }
    }
}

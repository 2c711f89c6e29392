using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.ProductionControl;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.ProductionControl
{
    /// <summary>
    /// The production controls of the area picked in AreaListPage; reloaded each time it shows,
    /// so a check just sent appears on coming back.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductionControlListPage : ContentPage
    {
        private readonly ProductionControlListViewModel _viewModel;

        public ProductionControlListPage(Area area)
        {
            InitializeComponent();
            BindingContext = _viewModel = new ProductionControlListViewModel(area);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.Appearing();
        }
    }
}

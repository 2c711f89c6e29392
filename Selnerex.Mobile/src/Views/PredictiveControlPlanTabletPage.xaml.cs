/*
 * Tablet page that resolves its view model through the locator and, while visible, sends a
 * landscape request on appearing and the matching quit request on disappearing.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using static Selnerex.Mobile.Core.Services.Context;
using Xamarin.Forms;

namespace Selnerex.Mobile.Views
{
    public partial class PredictiveControlPlanTabletPage : ContentPage
    {
        public PredictiveControlPlanTabletPage()
        {
            InitializeComponent();
            this.BindingContext = ViewModelLocator.Resolve<PredictiveControlPlanViewModel>();

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the quit request in OnDisappearing, so renaming either message string
            // means changing both.
            MessengerService.Send("requestLandScape", "requestLandScape");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessengerService.Send("requestQuitLandScape", "requestQuitLandScape");
        }
    }
}

using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Busy overlay laid over a page: shown, with a running indicator, while the page's view
    /// model (the inherited BindingContext) has IsBusy set.
    /// </summary>
    public class ActivityIndicatorControl : ContentView
    {
        public ActivityIndicatorControl()
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.3);
            var indicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            indicator.SetDynamicResource(ActivityIndicator.ColorProperty, "NavigationPrimary");
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            this.SetBinding(IsVisibleProperty, "IsBusy");
            Content = indicator;
        }
    }
}

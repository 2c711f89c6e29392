/*
 * Page whose bindings resolve against a view model built from the remaining-life TML point passed
 * to its constructor.
 */
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.View3d
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CorrosionRatePage : ContentPage
    {
        public CorrosionRatePage(RemainingLifeTmlPointModel remainingLifeTmlPoint)
        {
            InitializeComponent();
            // Each constructor call builds a new view model from the given point.
            BindingContext = new Core.ViewModels.View3d.CorrosionRateViewModel(remainingLifeTmlPoint);
        }
    }
}

/*
 * Builds a page whose XAML bindings read from a RemainingLifeMonthResultViewModel constructed from
 * the RateCorrosionModel passed to the constructor.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.View3d;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;

namespace Selnerex.Mobile.Views.View3d
{
    public partial class RemainingLifeMonthResultTabletPage : ContentPage
    {
        public RemainingLifeMonthResultTabletPage(RateCorrosionModel rateModel)
        {
            InitializeComponent();
            // Each page instance gets its own new view model, and the rate model is passed
            // straight through to it.
            BindingContext = new RemainingLifeMonthResultViewModel(rateModel);
        }
    }
}

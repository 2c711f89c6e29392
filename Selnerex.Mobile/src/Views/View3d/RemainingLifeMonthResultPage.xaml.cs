/*
 * Displays a remaining-life-in-months result by handing the given corrosion rate model to a view
 * model, which becomes the page's binding source.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.View3d;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.View3d
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RemainingLifeMonthResultPage : ContentPage
	{
		/// <summary>
		/// rateModel goes straight to the view model, and the page keeps no reference of its own.
		/// </summary>
		public RemainingLifeMonthResultPage(RateCorrosionModel rateModel)
		{
			InitializeComponent ();

            BindingContext = new RemainingLifeMonthResultViewModel(rateModel);
        }
	}
}

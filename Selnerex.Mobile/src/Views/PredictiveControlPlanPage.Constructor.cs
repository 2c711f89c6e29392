/*
 * Constructs the page by loading the layout declared in its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Selnerex.Mobile.ViewModels;
using Acr.UserDialogs;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfDataGrid.XForms;
using Selnerex.Mobile.Models;

namespace Selnerex.Mobile.Views
{
    public partial class PredictiveControlPlanPage : ContentPage
    {
        public PredictiveControlPlanPage()
        {
            // Until this runs, the elements named in the XAML are null, so any code touching them
            // must come after it.
            InitializeComponent();
        }
    }
}

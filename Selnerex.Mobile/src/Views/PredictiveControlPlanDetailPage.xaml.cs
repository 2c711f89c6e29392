/*
 * Code-behind for a page showing one planned activity: it builds the XAML view, resolves the view
 * model, makes it the binding context and then gives it the chosen activity.
 */
using Selnerex.Mobile.Core;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms;
using Plugin.DownloadManager;
using Xamarin.Essentials;
using Syncfusion.Pdf;
using Syncfusion.SfDataGrid.XForms;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Views
{
    public partial class PredictiveControlPlanDetailPage : ContentPage
    {
        PredictiveControlPlanDetailViewModel _vm;



        public PredictiveControlPlanDetailPage(PlannedActivity selected)
        {
            InitializeComponent();

            // The resolved instance is both stored in _vm and bound to the page, so the next line
            // sets the activity on the object the view binds to.
            BindingContext = _vm = ViewModelLocator.Resolve<PredictiveControlPlanDetailViewModel>();
            _vm.SelectedPlannedActivity = selected;
        }


    }
}

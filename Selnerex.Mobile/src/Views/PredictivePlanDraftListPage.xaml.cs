/*
 * Page that binds to a resolved view model, hands it the selected shift inspection method detail,
 * then starts loading data in the background.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PredictivePlanDraftListPage : ContentPage
    {
        PredictivePlanDraftListViewModel vm;
        public PredictivePlanDraftListPage(MyShiftInspectionMethodDetail selected)
        {
            InitializeComponent();
            BindingContext = vm = ViewModelLocator.Resolve<PredictivePlanDraftListViewModel>();
            vm.SelectedShiftMethodDetail = selected;
            // Not awaited, so the constructor returns before loading ends; the selected detail is
            // already set when it starts.
            Task.Run(vm.LoadData);
        }
    }
}

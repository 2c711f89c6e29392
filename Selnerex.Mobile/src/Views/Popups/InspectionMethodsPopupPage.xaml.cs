/*
 * Popup page that resolves a PredictiveControlPlanDetailViewModel through ViewModelLocator when
 * constructed, keeps it in a field and binds the XAML to it.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InspectionMethodsPopupPage : PopupPage
    {
        PredictiveControlPlanDetailViewModel _vm;

        public InspectionMethodsPopupPage()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so bindings declared in the XAML pick up this
            // view model once it is set.
            BindingContext = _vm = ViewModelLocator.Resolve<PredictiveControlPlanDetailViewModel>();
        }
    }
}

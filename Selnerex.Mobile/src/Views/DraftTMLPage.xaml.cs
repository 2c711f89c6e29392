using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    /// <summary>
    /// TML draft of a planned method: its points to measure and its observations.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DraftTMLPage : ContentPage
    {
        public DraftTMLPage()
        {
            InitializeComponent();
            // Shared with ObservationsPopupPage; the method comes in the "PlannedAssetInDraftTML"
            // message sent once this page is on screen.
            BindingContext = ViewModelLocator.Resolve<DraftTMLViewModel>();
        }
    }
}

/*
 * Shows a popup for one 3D visor point: the constructor loads the XAML layout, then creates a view
 * model from that point and binds the page to it.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Resources;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContextMenuOptionPopupPage : PopupPage
    {
        private ContextMenuOptionPopupViewModel _viewModel;

        public ContextMenuOptionPopupPage(TmlPointVisor3dValue point)
        {
            InitializeComponent();

            // The field and the binding context hold the same view model instance.
            BindingContext = _viewModel = new ContextMenuOptionPopupViewModel(point);
        }
    }
}

/*
 * Shows a popup page whose layout comes from InitializeComponent and whose data comes from a view
 * model resolved through the locator.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Rg.Plugins.Popup.Pages;

namespace Selnerex.Mobile.Views.Popups
{
    public partial class SelectMarkPopupPage : PopupPage
    {
        public SelectMarkPopupPage()
        {
            InitializeComponent();

            // Assigned after the layout is built so its bindings pick up this view model.
            BindingContext = ViewModelLocator.Resolve<SelectMarkPopupViewModel>();
        }
    }
}

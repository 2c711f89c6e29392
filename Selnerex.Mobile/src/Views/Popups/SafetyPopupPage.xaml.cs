/*
 * Displays a popup whose XAML bindings read from a SafetyPopupViewModel created at construction,
 * and closes it through the Rg.Plugins.Popup navigation stack.
 */
using Selnerex.Mobile.Core.ViewModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SafetyPopupPage : PopupPage
    {
        private SafetyPopupViewModel _viewModel;

        public SafetyPopupPage()
        {
            InitializeComponent();
            // The same instance is kept in the field and used as the binding context, so XAML
            // bindings resolve against it.
            BindingContext = _viewModel = new SafetyPopupViewModel();
        }

        async void OnClose(object sender, EventArgs e)
        {
            // Pops whichever popup is topmost on the shared stack.
            await PopupNavigation.Instance.PopAsync();
        }
    }
}

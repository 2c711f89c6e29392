/*
 * Shows one image file in a popup bound to a view model from the locator, and closes the modal
 * when tapped.
 */
namespace Selnerex.Mobile.Views.Popups
{
    using Selnerex.Mobile.Core.Services;
    using Selnerex.Mobile.Core.ViewModels;
    using Selnerex.Mobile.Core.ViewModels.Base;
    using Rg.Plugins.Popup.Pages;
    using System;
    using System.Threading.Tasks;
    using File = Selnerex.Mobile.Core.Models.File;

    public partial class ImagePopup : PopupPage
    {
        ImagePopupViewModel vm;

        public ImagePopup(File image)
        {
            InitializeComponent();
            BindingContext = vm = ViewModelLocator.Resolve<ImagePopupViewModel>();
            vm.Image = image;
        }

        void TapGestureRecognizer_Tapped_2(object sender, System.EventArgs e)
        {
            // Runs the close on the thread pool and discards the task, so the tap handler returns
            // without waiting for the popup to close.
            _ = Task.Run(async () => await Context.NavigationService.CloseModal());
        }
    }
}

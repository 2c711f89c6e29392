/*
 * Popup page with compiled XAML whose constructor resolves its preview view model from the locator
 * and makes it the binding context; unlike the image popup, it takes no image argument.
 */
namespace Selnerex.Mobile.Views.Popups
{
    using Selnerex.Mobile.Core.Models;
    using Selnerex.Mobile.Core.Services;
    using Selnerex.Mobile.Core.ViewModels;
    using Selnerex.Mobile.Core.ViewModels.Base;
    using Rg.Plugins.Popup.Pages;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePreviewPopupPage : PopupPage
    {
        ImagePreviewPopupViewModel vm;

        public ImagePreviewPopupPage()
        {
            InitializeComponent();
            BindingContext = vm = ViewModelLocator.Resolve<ImagePreviewPopupViewModel>();
            vm.Image = vm.Image;
        }
    }
}

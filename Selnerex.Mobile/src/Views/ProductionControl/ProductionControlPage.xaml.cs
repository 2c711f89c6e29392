/*
 * Shows a production-control screen bound to a supplied view model and starts loading its data off
 * the UI thread when editing is visible. Two tap handlers slide the gallery and camera buttons in
 * or out of the attachment frame, one after the other.
 */
using System;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.ViewModels.ProductionControl;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.ProductionControl
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProductionControlPage : ContentPage
    {
        ProductionControlViewModel _vm;
        public ProductionControlPage(ProductionControlViewModel vm)
        {	
            InitializeComponent();
            BindingContext = _vm = vm;

            On<iOS>().SetUseSafeArea(true);
            if (_vm.EditIsVisible)
            {
                // Not awaited, so the constructor returns before loading finishes.
                Task.Run(_vm.LoadData);
            }
        }

        private async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            // The awaits run the slides in turn, so the frame hides only after both buttons have
            // moved out.
            await GalleryStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            AttachmentFrame.IsVisible = false;
        }

        private async void ShowFrame_OnTapped(object sender, EventArgs e)
        {
            // Resetting to the hidden offsets first makes each slide-in start from the same place.
            GalleryStackLayout.TranslationX = 61;
            CameraStackLayout.TranslationX = 121;
            AttachmentFrame.IsVisible = true;
            await GalleryStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
        }
    }
}

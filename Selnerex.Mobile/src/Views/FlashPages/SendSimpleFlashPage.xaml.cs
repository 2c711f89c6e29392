using System;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.FlashPages
{
    /// <summary>
    /// The form of a GI, PRE, FRE, SLA or TR flash for the equipment or part chosen before; the
    /// type and its target arrive by message to SendSimpleFlashViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendSimpleFlashPage : ContentPage
    {
        private SendSimpleFlashViewModel _viewModel;

        public SendSimpleFlashPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            BindingContext = _viewModel = new SendSimpleFlashViewModel();
        }

        private async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            await GalleryStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            AttachmentFrame.IsVisible = false;
        }

        private async void ShowFrame_OnTapped(object sender, EventArgs e)
        {
            GalleryStackLayout.TranslationX = 61;
            CameraStackLayout.TranslationX = 121;
            AttachmentFrame.IsVisible = true;
            await GalleryStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
        }
    }
}

/*
 * Page that binds a new SendRerAFlashViewModel as its BindingContext, drops its
 * "SendSelectFlashItem" messenger subscription when it leaves view, and slides the gallery and
 * camera buttons of the attachment frame in or out when tapped.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.Models;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendRerAFlashPage : ContentPage
    {
        private SendRerAFlashViewModel _viewModel;

         public SendRerAFlashPage()
         {
             InitializeComponent();
             // Keeps iOS content inside the safe area, away from notches and system bars.
             Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);

             BindingContext =  _viewModel = new SendRerAFlashViewModel();
         }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Runs on every disappearance, so later messages under this key stop reaching this
            // page.
            MessengerService.Unsubscribe<FcFlashViewModel, (FlashItem flashItem, Guid companyId, Guid departmentId)>(this, "SendSelectFlashItem");
        }

        private async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            // Each slide is awaited, so the gallery moves 61 units right and then the camera 121,
            // about one second in all; the frame hides only afterwards.
            await GalleryStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);

            AttachmentFrame.IsVisible = false;
        }

        private async void ShowFrame_OnTapped(object sender, EventArgs e)
        {
            // The offsets are set before the frame shows, so both buttons start hidden and slide
            // back to 0.
            GalleryStackLayout.TranslationX = 61;
            CameraStackLayout.TranslationX = 121;

            AttachmentFrame.IsVisible = true;

            await GalleryStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
        }
    }
}

/*
 * Code-behind for a page that binds a new SendFcFlashViewModel, turns on the iOS safe area, and
 * slides the gallery and camera panels of an attachment frame in or out. When the page disappears,
 * it unsubscribes itself from the "SendSelectFlashItem" message.
 */
using Selnerex.Mobile.Controls;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Resources;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.RichTextEditor;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendFcFlashPage : ContentPage
    {

        SendFcFlashViewModel _viewModel;
        public SendFcFlashPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            BindingContext = _viewModel = new SendFcFlashViewModel();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessengerService.Unsubscribe<FcFlashViewModel, (Core.Models.FlashItem, Guid, Guid, Core.Enums.FlashTypeEnum)>(this, "SendSelectFlashItem");
        }

        private async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            // Each slide is awaited, so the gallery panel moves 61 right, then the camera panel
            // moves 121, about one second in all; the frame is hidden only afterwards so the
            // motion stays visible.
            await GalleryStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            AttachmentFrame.IsVisible = false;

        }
        private async void ShowFrame_OnTapped(object sender, EventArgs e)
        {

            // The offsets are set before the frame is shown, so the panels first appear where they
            // were hidden and then slide back to zero, one after the other.
            GalleryStackLayout.TranslationX = 61;
            CameraStackLayout.TranslationX = 121;
            AttachmentFrame.IsVisible = true;
            await GalleryStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);

        }
    }
}

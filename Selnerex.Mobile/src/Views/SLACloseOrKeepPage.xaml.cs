/*
 * Slides an attachment frame's gallery and camera stacks in and out: one tap handler shows the
 * frame and animates them into place, the other animates them back and hides it.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Selnerex.Mobile.Core.ViewModels;
using Microsoft.AppCenter.Crashes;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SLACloseOrKeepPage : ContentPage
    {
        public SLACloseOrKeepPage ()
        {
            InitializeComponent ();
            this.On<iOS>().SetUseSafeArea(true);
        }

        private async void ShowFrame_OnTapped(object sender, EventArgs e)
        {
            // Stacks start offset to the right; awaiting each TranslateTo runs the 500 ms slides
            // one after another.
            GalleryStackLayout.TranslationX = 61;
            CameraStackLayout.TranslationX = 121;
            AttachmentFrame.IsVisible = true;
            await GalleryStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
        }

        private async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            await GalleryStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            // Hidden only after both slides end, so the exit animation stays visible.
            AttachmentFrame.IsVisible = false;
        }
    }
}

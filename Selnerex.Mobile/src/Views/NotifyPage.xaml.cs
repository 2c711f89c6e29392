/*
 * Code-behind for a notification page that sets the iOS safe area and a background colour from app
 * resources, resets the NotifyViewModel's data each time the page disappears, slides an attachment
 * panel in and out, and focuses a picker when a button is clicked.
 */
using System;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotifyPage: ContentPage
    {
        public NotifyPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["BackgroundColorLightGray"];
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // This runs after the base handler on every disappearance, not only when the page is
            // closed.
            ViewModelLocator.Resolve<NotifyViewModel>().ResetData();
            
        }

        async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            // The awaits run the two slides one after the other, 500 ms each, so the frame is
            // hidden only about one second after the tap.
            await GalleryStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            AttachmentFrame.IsVisible = false;
        }
        
        async void ShowFrame_OnTapped(object sender, EventArgs e)
        {
            // Both items are placed at their hidden offsets before the frame is shown, so they
            // appear there and then slide in rather than showing at their resting position first.
            GalleryStackLayout.TranslationX = 61;
            CameraStackLayout.TranslationX = 121;
            AttachmentFrame.IsVisible = true;
            await GalleryStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
        }

        void Button_Clicked(object sender, EventArgs e)
        {
#pragma warning disable 4014
            // This queues the focus call on the main thread, so it runs after the click handler
            // has returned.
            MainThread.BeginInvokeOnMainThread(() => 
            {
                SlaPicker.Focus();
            });
#pragma warning restore 4014
        }

    }
}

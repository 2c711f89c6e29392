/*
 * Code-behind for the draft page: it binds the page to a resolved DraftViewModel and forwards
 * delete taps to that view model's command. It slides a row of attachment buttons in and out of a
 * frame and previews tapped image attachments. When the page disappears, it drops its
 * "OpenPartToDraft" messenger subscriptions and calls CleanUp on the view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Stormlion.PhotoBrowser;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DraftPage : ContentPage
    {
        public DraftPage()
        {
            InitializeComponent();
            // Keeps the page content inside the iOS safe area, clear of the notch and home
            // indicator.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            BindingContext = ViewModelLocator.Resolve<DraftViewModel>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Each unsubscribe names a different sender and payload type pair, and it only removes
            // a subscription registered with exactly those types and that key.
            MessengerService.Unsubscribe<SelectMarkPopupViewModel, (Part part, PlannedAssetMethod plannedAssetItem)>(this, "OpenPartToDraft");
            MessengerService.Unsubscribe<SelectPlannedAssetMethodViewModel, (Part part, PlannedAssetMethod plannedAssetItem)>(this, "OpenPartToDraft");
            MessengerService.Unsubscribe<SelectPlannedAssetMethodViewModel, (Part part, ObservableCollection<PlannedAssetMethod> plannedAssetItemCollection)>(this, "OpenPartToDraft");
            ViewModelLocator.Resolve<DraftViewModel>().CleanUp();
        }

        public void OnDeleteTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // The cast throws if the sender is not a Button or its CommandParameter is not a File.
            var file = (File)((Button)sender).CommandParameter;
            (BindingContext as DraftViewModel)?.DeleteAttachmentCommand.Execute(file);
        }

        private async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            // All three stacks slide right by staggered offsets over the same 500 ms, so awaiting
            // only the last one still waits for all of them before the frame is hidden.
            FileStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            GalleryStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(181, 0, 500, Easing.CubicInOut);
            AttachmentFrame.IsVisible = false;
        }

        private async void ShowFrame_OnTapped(object sender, EventArgs e)
        {
            // Starting offsets are set before the frame becomes visible, so the stacks appear off
            // to the right and then slide in.
            FileStackLayout.TranslationX = 61;
            GalleryStackLayout.TranslationX = 121;
            CameraStackLayout.TranslationX = 181;
            AttachmentFrame.IsVisible = true;

            GalleryStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            CameraStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            await FileStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Only TappedEventArgs carries the attachment passed as the gesture parameter.
                if (e is TappedEventArgs t)
                {
                    var file = (File)t.Parameter;
                    if (file != null && file.IsImage)
                    {
                        // With no URL, the image exists only as in-memory content, so it is
                        // written to a local file and opened from there.
                        if (string.IsNullOrEmpty(file.Url))
                        {
                            // Slashes are replaced so the name is a single file name rather than a
                            // path; "a/b.png" becomes "a-b.png".
                            var fName = file.Name.Replace("/", "-");
                            await FileHelper.SaveLocally(fName, file.GetCharArray);

                            FileHelper.OpenFile(fName);
                        }
                        else
                        {
                            var photos = new List<Photo>()
                            {
                                new Photo()
                                {
                                    URL = file.Url
                                }
                            };
                            // The browser shows the one remote photo, and its action button closes
                            // the browser.
                            var browser = new PhotoBrowser()
                            {
                                Photos = photos,
                                ActionButtonPressed = (index) => PhotoBrowser.Close(),
                                EnableGrid = true
                            };

                            browser.Show();
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}

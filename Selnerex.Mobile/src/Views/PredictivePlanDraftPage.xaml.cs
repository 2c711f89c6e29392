/*
 * Runs a draft page for one shift inspection. The constructor creates a
 * PredictivePlanDraftViewModel, binds the page to it and titles it from the inspection method's
 * abbreviation. Tap handlers use that binding: a delete tap runs the view model's delete command,
 * two handlers slide the file, gallery and camera panels in or out of an attachment frame, and an
 * image tap opens the picture locally or by URL.
 */
using System;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
// ReSharper disable UnusedParameter.Local

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PredictivePlanDraftPage : ContentPage
    {
        private PredictivePlanDraftViewModel vm;
        /// <summary>
        /// shiftInspection and its InspectionMethod must be non-null or the title line throws; an
        /// abbreviation "UT" gives "UT Draft".
        /// </summary>
        public PredictivePlanDraftPage(MyShiftInspectionMethodDetail shiftInspection)
        {
            InitializeComponent();

            // The field and BindingContext point at the same view model, created after
            // InitializeComponent has built the named panels.
            BindingContext = vm = new PredictivePlanDraftViewModel();
            vm.ShiftInspection = shiftInspection;
            vm.Title = $"{shiftInspection.InspectionMethod.Abbreviation} Draft";
        }

        public void OnDeleteTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // The sender must be a Button or the cast throws; a CommandParameter that is not a
            // File reaches the command as null.
            var sec = (Button)sender;
            var att = sec.CommandParameter as File;

            // This local shadows the field and reads BindingContext again; if the context is not a
            // PredictivePlanDraftViewModel, the delete is skipped.
            var vm = this.BindingContext as PredictivePlanDraftViewModel;
            vm?.DeleteAttachmentCommand.Execute(att);
        }

        private async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            // The slides run together because only the last is awaited; the frame is hidden after
            // the panels reach offsets 61, 121 and 181 over 500 ms.
            FileStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            GalleryStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(181, 0, 500, Easing.CubicInOut);
            AttachmentFrame.IsVisible = false;
        }

        private async void ShowFrame_OnTapped(object sender, EventArgs e)
        {
            // Setting the hidden offsets before the frame appears makes the panels slide in from
            // the right instead of jumping.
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
                // The cast throws if e is not TappedEventArgs; the empty catch swallows this and
                // any later failure.
                var imageClicked = ((TappedEventArgs)e).Parameter as File;
                if (imageClicked != null && imageClicked.IsImage)
                {
                    if (string.IsNullOrEmpty(imageClicked.Url))
                    {
                        // With no URL, slashes in the name become dashes so the saved file has one
                        // flat name, e.g. "a/b.jpg" becomes "a-b.jpg", which is then opened.
                        var fName = imageClicked.Name.Replace("/", "-");

                        await FileHelper.SaveLocally(fName, imageClicked.GetCharArray);
                        FileHelper.OpenFile(fName);
                    }
                    else
                    {
                        // With a URL, a one-photo browser opens, and its action button only closes
                        // it.
                        var p = new Stormlion.PhotoBrowser.PhotoBrowser
                        {
                            Photos = new System.Collections.Generic.List<Stormlion.PhotoBrowser.Photo>
                            {
                                new Stormlion.PhotoBrowser.Photo
                                {
                                    URL = imageClicked.Url
                                },
                            },
                            ActionButtonPressed = (index) => Stormlion.PhotoBrowser.PhotoBrowser.Close(),
                            EnableGrid = true
                        };
                        p.Show();
                    }
                }


            }
            catch (Exception)
            {
            }
        }
    }
}

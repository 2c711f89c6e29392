/*
 * Runs a draft page for one shift inspection. The constructor creates a
 * PredictivePlanDraftViewModel, binds the page to it and sets its title from the inspection
 * method's abbreviation. Tap handlers then act on that binding: one sends an attachment delete to
 * the view model's command, two slide the file, gallery and camera panels in or out of an
 * attachment frame, and one opens a tapped image.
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
        /// abbreviation "UT" gives the title "UT Draft".
        /// </summary>
        public PredictivePlanDraftPage(MyShiftInspectionMethodDetail shiftInspection)
        {
            InitializeComponent();

            // InitializeComponent runs first so the XAML-named panels exist; the field and
            // BindingContext hold the same view model.
            BindingContext = vm = new PredictivePlanDraftViewModel();
            vm.ShiftInspection = shiftInspection;
            vm.Title = $"{shiftInspection.InspectionMethod.Abbreviation} Draft";
        }

        public void OnDeleteTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            // The sender must be a Button or the cast throws; a CommandParameter that is not a
            // File becomes null and is passed on as null.
            var sec = (Button)sender;
            var att = sec.CommandParameter as File;

            // This local shadows the field and reads BindingContext as DraftViewModel; if the
            // context is not that type, vm is null and nothing is deleted.
            var vm = this.BindingContext as DraftViewModel;
            vm?.DeleteAttachmentCommand.Execute(att);
        }

        private async void HidenFrame_OnTapped(object sender, EventArgs e)
        {
            // The first two slides are not awaited, so all three run together; awaiting the camera
            // slide delays hiding the frame until the panels reach offsets 61, 121 and 181 after
            // 500 ms.
            FileStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            GalleryStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            await CameraStackLayout.TranslateTo(181, 0, 500, Easing.CubicInOut);
            AttachmentFrame.IsVisible = false;
        }

        private async void ShowFrame_OnTapped(object sender, EventArgs e)
        {
            // The panels are set to their hidden offsets before the frame appears, so they slide
            // in from the right instead of jumping.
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
                // The cast throws if e is not TappedEventArgs; the empty catch swallows that and
                // any later failure, so a bad tap does nothing.
                var imageClicked = ((TappedEventArgs)e).Parameter as File;
                if (imageClicked != null && imageClicked.IsImage)
                {
                    if (string.IsNullOrEmpty(imageClicked.Url))
                    {
                        // With no URL, the image comes from its own content; slashes become dashes
                        // so the name stays one file name, e.g. "a/b.jpg" is saved and opened as
                        // "a-b.jpg".
                        var fName = imageClicked.Name.Replace("/", "-");

                        await FileHelper.SaveLocally(fName, imageClicked.GetCharArray);
                        FileHelper.OpenFile(fName);
                    }
                    else
                    {
                        // With a URL, a one-photo browser is shown, and its action button only
                        // closes it.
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

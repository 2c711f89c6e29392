/*
 * Lists the files attached to a shift inspection and opens any image file that gets tapped. The
 * constructor resolves the view model, gives it the inspection and starts loading files in the
 * background. A tap either saves the image's inline data to a local file and opens it, or shows
 * the image's URL in a photo browser.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Stormlion.PhotoBrowser;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PredictivePlanFilesPage : ContentPage
    {
        private PredictivePlanFilesViewModel vm;

        public PredictivePlanFilesPage(MyShiftInspectionMethodDetail shiftInspection)
        {
            InitializeComponent();
            BindingContext = vm = ViewModelLocator.Resolve<PredictivePlanFilesViewModel>();
            // This must be set before LoadFiles starts, because the load is based on this
            // inspection.
            vm.ShiftInspection = shiftInspection;

            // Task.Run lets the constructor return before loading finishes.
            Task.Run(vm.LoadFiles);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Non-File or null parameters, and non-image files, do nothing.
                File f = ((TappedEventArgs)e).Parameter as File;
                if (f != null && f.IsImage)
                {
                    if (string.IsNullOrEmpty(f.Url))
                    {
                        // Slashes become hyphens so the name is one file name, not a path:
                        // "a/b.png" becomes "a-b.png".
                        string fName = f.Name.Replace("/", "-");
                        await FileHelper.SaveLocally(fName, f.GetCharArray);
                        FileHelper.OpenFile(fName);
                        return;
                    }

                    new PhotoBrowser()
                    {
                        Photos = new List<Photo>() { new Photo() { URL = f.Url } },
                        ActionButtonPressed = (index) =>
                        {
                            PhotoBrowser.Close();
                        },
                        EnableGrid = true
                    }.Show();
                }
            }
            catch (System.Exception)
            {

            }
        }
    }
}

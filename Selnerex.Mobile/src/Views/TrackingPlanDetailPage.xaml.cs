/*
 * Shows the detail page for one flash item and opens image files when they are tapped. The
 * constructor resolves a view model, hands it the item and calls its appearing logic. Images with
 * no URL are saved locally under a slash-free name and opened from that copy, while images with a
 * URL open in a one-photo browser. Non-image files, a null parameter and any exception are
 * ignored.
 */
using System;
using System.Collections.Generic;
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Stormlion.PhotoBrowser;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackingPlanDetailPage : ContentPage
    {
        private TrackingPlanDetailViewModel _vm;
        public TrackingPlanDetailPage(FlashItem flashItem)
        {
            InitializeComponent();
            // One instance serves as both the binding context and _vm, so values set through _vm
            // reach the bindings.
            BindingContext = _vm = ViewModelLocator.Resolve<TrackingPlanDetailViewModel>();
            _vm.FlashItem = flashItem;
            // Called only after FlashItem is assigned, so the item is in place when Appearing
            // runs.
            _vm.Appearing();
        }

        private async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            try
            {
                var file = (File)((TappedEventArgs)e).Parameter;
                if (file is object && file.IsImage)
                {
                    if (string.IsNullOrEmpty(file.Url))
                    {
                        // Turns slashes into dashes so the name stays a single file name, for
                        // example "a/b.png" becomes "a-b.png".
                        var fName = file.Name.Replace("/", "-");
                        await FileHelper.SaveLocally(fName, file.GetCharArray);
                        FileHelper.OpenFile(fName);
                    }
                    else
                    {
                        var photoBrowser = new PhotoBrowser
                        {
                            Photos = new List<Photo>
                        {
                            new Photo
                            {
                                URL = file.Url
                            }
                        },
                            ActionButtonPressed = (idx) =>
                            {
                                // Any action button press closes the browser, and the index is not
                                // used.
                                PhotoBrowser.Close();
                            },
                            EnableGrid = true
                        };
                        photoBrowser.Show();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

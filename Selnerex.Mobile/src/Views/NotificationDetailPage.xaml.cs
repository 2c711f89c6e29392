/*
 * Shows a notification's details and opens its attached file when tapped. A file with no URL is
 * saved locally under a slash-free name and opened from there. Otherwise its URL is shown in a
 * photo browser. The tap handler reads back the view model that the constructor sets as the
 * binding context.
 */
using System;
using Stormlion.PhotoBrowser;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.Helpers;
using System.Collections.Generic;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationDetailPage : ContentPage
    {
        private NotificationDetailViewModel _viewModel;
        public NotificationDetailPage()
        {
            InitializeComponent();

            // Keeps the page content inside the iOS safe area.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            BindingContext = _viewModel = new NotificationDetailViewModel();
        }
        private async void TapGestureRecognizer_OnTapped(object sender, EventArgs e)
        {
            try
            {

                var vm = (NotificationDetailViewModel)BindingContext;

                if (vm?.File is null) return;
                if(string.IsNullOrEmpty(vm?.File.Url))
                {
                    // A slash in the name would be read as a path separator once the name is used
                    // as a file name.
                    var fName = vm.File.Name.Replace("/", "-");
                    await FileHelper.SaveLocally(fName, vm.File.GetCharArray);
                    FileHelper.OpenFile(fName);
                    return;
                }
                var browser = new PhotoBrowser()
                {
                    Photos = new List<Photo> {
                        new Photo
                        {
                            URL = vm.File.Url,
                        }
                    },
                    ActionButtonPressed = (_) => { PhotoBrowser.Close(); },
                    EnableGrid = true
                };
                browser.Show();
            }
            catch (Exception exc)
            {
                // Errors are only written to the console, because an exception escaping this async
                // void handler would go unobserved by any caller.
                Console.WriteLine(exc.Message);
            }
        }
    }
}

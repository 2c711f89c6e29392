/*
 * Responds to an attachment selection on the notification detail page by reading the selected
 * attachment from the view model. An attachment without a Url is saved locally and then opened,
 * while one with a Url is shown in a photo browser.
 */
using System.Collections.Generic;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.ViewModels;
using Stormlion.PhotoBrowser;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SlaNotificationDetailPage : ContentPage
    {
        public SlaNotificationDetailPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
        }

        private async void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = (SlaNotificationDetailViewModel)BindingContext;

            if (vm == null)
                return;

            if (vm.SelectedAttachment is null)
                return;

            if (string.IsNullOrEmpty(vm.SelectedAttachment.Url))
            {
                // Slashes become dashes, so "a/b.pdf" is saved as "a-b.pdf", a single file name
                // rather than a path.
                var fName = vm.SelectedAttachment.Name.Replace("/", "-");

                // The save is awaited so that the file exists before it is opened.
                await FileHelper.SaveLocally(fName, vm.SelectedAttachment.GetCharArray);

                FileHelper.OpenFile(fName);
            }
            else
            {
                new PhotoBrowser
                {
                    Photos = new List<Photo>{
                        new Photo{
                            URL = vm.SelectedAttachment.Url
                        }
                    },
                    ActionButtonPressed = index =>
                    {
                        // The action button closes the browser.
                        PhotoBrowser.Close();
                    },
                    EnableGrid = true
                }.Show();

                // Only this branch clears the selection; the saved-file branch leaves it set.
                vm.SelectedAttachment = null;
            }
        }
    }
}

/*
 * Code-behind for a commitment detail page: it turns on the iOS safe area, binds the page to a new
 * view model, and slides three attachment option rows in or out of a frame when tapped.
 */
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCommitmentDetailPage : ContentPage
    {
        private readonly MyCommitmentDetailViewModel _viewModel;

        public MyCommitmentDetailPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            BindingContext = _viewModel = new MyCommitmentDetailViewModel();
        }

        private async void ShowFrame_OnTapped(object sender, System.EventArgs e)
        {
            // The rows are offset right by 61, 121 and 181 before the frame appears, so the same
            // 500 ms slide to zero moves the farther rows faster.
            FileStackLayout.TranslationX = 61;
            GalleryStackLayout.TranslationX = 121;
            CameraStackLayout.TranslationX = 181;
            AttachmentFrame.IsVisible = true;

            var gallery = GalleryStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            var camera = CameraStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
            await FileStackLayout.TranslateTo(0, 0, 500, Easing.CubicInOut);
        }

        private async void HidenFrame_OnTapped(object sender, System.EventArgs e)
        {
            FileStackLayout.TranslateTo(61, 0, 500, Easing.CubicInOut);
            GalleryStackLayout.TranslateTo(121, 0, 500, Easing.CubicInOut);
            // Only the camera row is awaited; the other rows run the same 500 ms slide, so the
            // frame hides after they have slid back.
            await CameraStackLayout.TranslateTo(181, 0, 500, Easing.CubicInOut);
            AttachmentFrame.IsVisible = false;
        }
    }
}

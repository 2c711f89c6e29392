/*
 * Builds the license page from its compiled XAML, keeps its content inside the iOS safe area, and
 * binds it to a new ApplicationLicenseViewModel.
 */
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationLicensePage : ContentPage
    {
        public ApplicationLicensePage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            BindingContext = new ApplicationLicenseViewModel();
        }

        /// <summary>
        /// Setting SelectedItem to null clears the highlight, so tapping the same row again counts
        /// as a new selection; the lookup depends on an element named ApplicationsListView.
        /// </summary>
        public void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.FindByName<CollectionView>("ApplicationsListView")).SelectedItem = null;
        }

    }
}

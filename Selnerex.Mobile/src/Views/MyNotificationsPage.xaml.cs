using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    /// <summary>
    /// The user's notifications and open SLAs; choosing one opens its detail.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyNotificationsPage : ContentPage
    {
        public MyNotificationsPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            ViewModelLocator.Resolve<MyNotificationsViewModel>().LoadDataCommand.Execute(null);
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same notification be chosen again.
            NotificationsListView.SelectedItem = null;
        }
    }
}

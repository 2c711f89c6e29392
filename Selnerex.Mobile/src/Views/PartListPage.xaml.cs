/*
 * Code-behind for a page that lists parts in a CollectionView bound to a new PartListViewModel; it
 * clears each selection as soon as it is made, and removes this page's registrations for two
 * messenger messages whenever the page leaves view.
 */
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartListPage : ContentPage
    {
        public PartListPage()
        {
            InitializeComponent();
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            this.BindingContext = new Core.ViewModels.PartListViewModel();
        }
        public void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = (CollectionView)this.FindByName("PartListView");
            // Resetting the selection lets a later tap on the same item raise SelectionChanged
            // again.
            list.SelectedItem = null;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // OnDisappearing runs on every disappearance, including navigating forward to another
            // page, not only when this page is popped.
            MessengerService.Unsubscribe<string, Core.Models.Equipment>(this, "OpenParts");
            MessengerService.Unsubscribe<string>(this, "PartListPageGoBack");
        }
    }
}

/*
 * Xamarin.Forms page that creates its own view model and clears every collection view selection as
 * soon as it happens, so tapped items never stay selected.
 */
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerRepairsControlPage : ContentPage
    {
        public CostumerRepairsControlPage()
        {
            InitializeComponent();
            BindingContext = new CostumerRepairsControlViewModel();
        }

        /// <summary>
        /// Setting SelectedItem to null raises this handler again, which just assigns null a second
        /// time.
        /// </summary>
        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((CollectionView)sender).SelectedItem = null;
        }
    }
}

/*
 * Page that builds its own view model as binding context and opts into the iOS safe area; it
 * clears the list selection after each pick and runs the view model's search command on every
 * search text change.
 */
using Selnerex.Mobile.Core.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyCommitmentPage : ContentPage
    {
        private MyCommitmentViewModel _viewModel;

        public MyCommitmentPage()
        {
            InitializeComponent();
            
            // The field keeps the view model so the search handler can reach its command.
            BindingContext = _viewModel = new MyCommitmentViewModel();

            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

        public void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = (CollectionView)FindByName("MyCommitmentListView");
            // Clearing the selection lets the same item be chosen again.
            list.SelectedItem = null;
        }

        private void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The command gets no parameter, so the search text must reach the view model some
            // other way.
            _viewModel?.SearchCommitmentCommand.Execute(null);
        }
    }
}

/*
 * Shows the activity list page, with its view model taken from the view model locator; the search
 * bar handler reloads the list once the search text is cleared.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityList : ContentPage
    {
        public ActivityList()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            // The search handler casts this binding context back to ActivityListViewModel.
            BindingContext = ViewModelLocator.Resolve<ActivityListViewModel>();
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection right away lets the same row be tapped and selected again.
            PlannedAssetsListView.SelectedItem = null;
        }

        private void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var viewModel = (ActivityListViewModel)BindingContext;
                if (e.NewTextValue == String.Empty)
                {
                    // Refreshes only when the text becomes empty, for example from "ab" to "", or
                    // from a null old value; "" to "" does not refresh.
                    if (e.OldTextValue == null || e.OldTextValue.Length >= 1)
                    {
                        viewModel.ActivityRefreshCommand.Execute(null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}

/*
 * Shows a part list for a 3D view, bound to a view model the constructor creates; selecting an
 * item runs the view model's tap command on the selected part and then clears the selection, and
 * leaving the page drops two messenger subscriptions.
 */
using Selnerex.Mobile.Controls;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels.View3d;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.View3d
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View3dPartListPage : ContentPage
    {
        View3dPartListViewModel _viewModel;
        public View3dPartListPage()
        {
            InitializeComponent();

            // Keeps the page content inside the iOS safe area, clear of notches and system bars.
            On<iOS>().SetUseSafeArea(true);


            BindingContext = _viewModel = new View3dPartListViewModel();
        }

        public void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CollectionView lv = (CollectionView)FindByName("PartListView");
            if (_viewModel.SelectedPart != null)
            {
                _viewModel.OneTapCommand.Execute(_viewModel.SelectedPart);
            }
            // Clearing the selection lets the same part be picked again and raise a new selection
            // change.
            lv.SelectedItem = null;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessengerService.Unsubscribe<string, Equipment>(this, "OpenView3dParts");
            MessengerService.Unsubscribe<string>(this, "View3dPartListPageGoBack");
        }

        private void OnTapGestureRecognizerTapped(object sender, EventArgs e)
        {
        }
    }
}

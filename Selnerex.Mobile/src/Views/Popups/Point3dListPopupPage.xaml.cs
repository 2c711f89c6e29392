/*
 * Shows 3D point values in a popup whose view model filters them as search text changes and raises
 * an event when it wants to close. The page builds and binds that view model from the given list,
 * and its handlers only clear selections and forward input.
 */
using System.Collections.Generic;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Selnerex.Mobile.Controls;
using System;

namespace Selnerex.Mobile.Views.Popups
{
    public partial class Point3dListPopupPage : PopupPage
    {
        private Point3dListPopupViewModel _viewModel;

        public Point3dListPopupPage(List<TmlPointVisor3dValue> point3DList)
        {
            InitializeComponent();

            BindingContext = _viewModel = new Point3dListPopupViewModel(point3DList);

            // The view model closes the popup only by raising this event.
            _viewModel.OnPopAsync += PopAsync;
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // deselect
            var itemsView = (CollectionView)FindByName("PointListView");
            // Clearing the selection lets the same item be tapped again.
            itemsView.SelectedItem = null;
        }

        private void InputView_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.SearchOnTextChanged();
        }

        private async void PopAsync(object sender, EventArgs e)
        {
            // Passing true animates the removal of the topmost popup.
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}

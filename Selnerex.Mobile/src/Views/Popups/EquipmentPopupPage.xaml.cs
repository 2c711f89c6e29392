using System;
using Selnerex.Mobile.Core.Models;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Views.Popups
{
    /// <summary>
    /// One equipment shown in a popup: its tag and name (where EquipmentSelectorPopupPage picks
    /// one from a list). Nothing in the app opens it yet; it stands under its AppPages key.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EquipmentPopupPage : PopupPage
    {
        public EquipmentPopupPage(PlannedAsset equipment)
        {
            InitializeComponent();
            BindingContext = equipment;
        }

        private async void Close_OnClicked(object sender, EventArgs e)
        {
            await NavigationService.CloseModal();
        }
    }
}

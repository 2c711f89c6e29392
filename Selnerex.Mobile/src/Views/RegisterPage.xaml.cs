/*
 * Binds the page to a RegisterViewModel from the locator, turns on the iOS safe area, clears the
 * equipment list's selection after each pick and reruns the equipment refresh when the search text
 * is wiped.
 */
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Resources;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Selnerex.Mobile.Views
{
    public partial class RegisterPage : ContentPage
    {
        RegisterViewModel vm;
        public RegisterPage()
        {
            InitializeComponent();
            // The view model is also kept in vm so the search handler can run its refresh command.
            BindingContext = vm = ViewModelLocator.Resolve<RegisterViewModel>();
            On<iOS>().SetUseSafeArea(true);
        }

        public void List_SelectionChanged(System.Object sender, Xamarin.Forms.SelectionChangedEventArgs e)
        {
            (FindByName("EquipmentListView") as CollectionView).SelectedItem = null;
        }
        
        private void CustomSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == string.Empty)
            {

                // Clearing "ab" in one step refreshes, but backspacing a single "a" does not.
                if (e.OldTextValue == null || e.OldTextValue.Length > 1)
                {
                    vm.EquipmentsRefreshCommand.Execute(null);

                }


            }
        }
    }
}

using System;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using GalaSoft.MvvmLight.Messaging;
using static Selnerex.Mobile.Core.Services.Context;
using Xamarin.Essentials;
using Plugin.Settings;

namespace Selnerex.Mobile.Views.FlashPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RerAFlashPage : ContentPage
    {
        /// <summary>
        /// Kept so the search handler can run the search command without reaching through
        /// BindingContext, which XAML bindings could replace.
        /// </summary>
        private RerAFlashViewModel _viewModel;

        /// <summary>
        /// InitializeComponent must run before BindingContext is set, so the XAML bindings exist
        /// when the view model is attached.
        /// </summary>
        public RerAFlashPage()
        {
            InitializeComponent();

            // Set utilisation de la zone safe area
            On<iOS>().SetUseSafeArea(true);
            BindingContext = _viewModel = new RerAFlashViewModel();
        }

        /// <summary>
        /// Unsubscribing here means the asset and part tabs stop getting selection messages once
        /// this screen is left, so they change nothing in the background.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // on se désinscrit de l'envoi du messenger pour ne pas changer les éléments dans les tabs si à ce moment la on est plus sur l'ecran de flash
            MessengerService.Unsubscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum FlashType, PlannedAsset PlannedAsset)>(
                this, "SelectPlannedEquipment");

            // on se désinscrit de l'envoi du messenger pour ne pas changer les éléments dans les tabs si à ce moment la on est plus sur l'ecran de flash
            MessengerService.Unsubscribe<PlannedAssetPartListViewModel, (FlashTypeEnum FlashType, Part Part)>(
                this, "SelectPlannedPart");
        }

        /// <summary>
        /// Clearing the selection right away lets tapping the same report again raise
        /// SelectionChanged; without it a second tap on that item does nothing.
        /// </summary>
        private void FlashListView_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Désélection de l'élement dans la liste
            FlashListView.SelectedItem = null;
        }

        /// <summary>
        /// Lorsque le text du SearchBar change
        /// </summary>
        /// <param name="sender">SearchBar</param>
        /// <param name="e">Parameters</param>
        private async void SearchBar_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // On laisse le temps à l'utilisateur de faire sa recherche
            await Task.Delay(1000);

            // Lorsque le champs est vide, on met à jour les flashs
            if (string.IsNullOrEmpty(e.NewTextValue))
                if (_viewModel != null)
                    _viewModel.SearchFlashCommand.Execute(null);
        }
    }
}

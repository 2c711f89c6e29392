/*
 * Lists a 3D asset's saved views in a popup: a tapped view goes to the viewer as JSON over the
 * messenger, and the search reruns 300 ms after typing stops.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.ViewModels;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Views3DListPopup : PopupPage
    {


        private Views3DViewModel _viewModel;

        public Views3DListPopup(Guid assetId)
        {

            // Created before any keystroke so the first text change has a source to swap out and
            // cancel.
            _cts = new CancellationTokenSource();
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            // Kept in a field for the search command and for unsubscribing on close.
            BindingContext = _viewModel = new Views3DViewModel(assetId);

        }

        /// <summary>
        /// Closed: its list no longer takes the views the viewer sends, so a view is saved once,
        /// by the list open now.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessengerService.Unsubscribe<string, View3D>(_viewModel, "newView");
        }

        private void List_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = e.CurrentSelection.FirstOrDefault() as View3D;
            if (item == null)
                return;


            MessengerService.Send<string, string>("SetVisew", "SetView", JsonConvert.SerializeObject(item));
            // Clearing the selection lets the same view be tapped again; the resulting empty
            // selection returns early above.
            ViewListView.SelectedItem = null;


        }

        CancellationTokenSource _cts;

        private void CustomEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {

                // Each keystroke cancels the previous delay, so keys at 0 and 200 ms run one
                // search at 500 ms.
                Interlocked.Exchange(ref _cts, new CancellationTokenSource()).Cancel();
                // Cancelled delays skip the continuation, which runs on the UI context.
                Task.Delay(TimeSpan.FromMilliseconds(300),_cts.Token).ContinueWith(task =>
                {
                    _viewModel.OnSearchCommand.Execute(null);
                },CancellationToken.None,TaskContinuationOptions.OnlyOnRanToCompletion,TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception)
            { }
        }
    }
}

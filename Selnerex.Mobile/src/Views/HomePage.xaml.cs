/*
 * Code-behind for the home screen: the constructor binds a resolved HomeViewModel, and each
 * appearance reloads projects and may start a license fetch. Tap handlers run navigation commands
 * on that view model, and the safety tap opens a popup.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Resources;
using Selnerex.Mobile.Views.Popups;
using Rg.Plugins.Popup.Services;
using TouchEffect.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using VisualElement = Xamarin.Forms.VisualElement;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Same instance as BindingContext, so handlers and XAML bindings share one state.
        /// </summary>
        readonly HomeViewModel _viewModel;
        public HomePage()
        {
            InitializeComponent();
            // Pads the page to keep content clear of the iOS status bar and notch areas.
            On<iOS>().SetUseSafeArea(true);
            BindingContext = _viewModel = ViewModelLocator.Resolve<HomeViewModel>();
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The branch's projects, and the stored project choice, are read again on every appearance.
            _ = _viewModel.LoadProjects();

            // The fetch starts only when no modules exist and none is loading; on a later
            // appearance during a running fetch, it is skipped.
            if (_viewModel.ApplicationModules.Any() == false && _viewModel.LoadingApplicationLicense == false)
            {
                // Runs on a thread-pool thread and is not awaited, so the page appears without
                // waiting for it.
                Task.Run(() => _viewModel.GetApplicationLicense());

            }
        }

        private void NotificationFrame_OnTapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;
            _viewModel.GoToNotificationCommand.Execute(null);
        }

        private void FlashFrame_OnTapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;
            _viewModel.GoToFlashCommand.Execute(null);
        }

        private void RegisterFrame_OnTapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;
            _viewModel.GoToRegisterCommand.Execute(null);
        }

        private void RoutesFrame_OnTapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;
        }

        /// <summary>
        /// TouchEffect handlers get the touched element and completion args, not EventArgs.
        /// </summary>
        private void View3dFrame_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            var frame = (Frame)sender;
            _viewModel.GoToView3dCommand.Execute(null);
        }

        void Safety_OnTapped(VisualElement sender, TouchCompletedEventArgs args)
        {
            // The popup push is not awaited, so the handler returns at once.
            Task.Run(async () => await PopupNavigation.Instance.PushAsync(new SafetyPopupPage()));
        }

        private void CollectionView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection lets the same item raise SelectionChanged again on its next
            // tap.
            ApplicationList.SelectedItem = null;
        }
    }
}

/*
 * Customer main menu page that creates its own view model, binds to it, and turns each tapped tile
 * into a navigation command on that view model. Each handler casts its sender to Frame and runs
 * the command with a null parameter.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerMainPage
    {
        /// <summary>
        /// Same instance as the BindingContext, kept typed so handlers can reach its commands
        /// without casting.
        /// </summary>
        Core.ViewModels.CostumerMainViewModel _viewModel;

        public CostumerMainPage()
        {
            InitializeComponent();
            // Applies only on iOS, keeping content inside the safe area.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<iOS>(), true);
            BindingContext = (_viewModel = new Core.ViewModels.CostumerMainViewModel());
        }

        void Analysis3D_OnTapped(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if this handler is attached to anything other
            // than a Frame, so the command would not run.
            var frame = (Frame) sender;

            _viewModel.GoToAnalysis3DOnTappedCommand.Execute(null);
        }

        void PredictivePlanControl_OnTapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;

            _viewModel.GoToPredictivePlanControlOnTappedCommand.Execute(null);
        }

        void GanttTracking_OnTapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;

            _viewModel.GoToGanttTrackingOnTappedCommand.Execute(null);
        }

        void Consolidated_OnTapped(object sender, EventArgs e)
        {
            var frame = (Frame) sender;

            _viewModel.GoToConsolidatedOnTappedCommand.Execute(null);
        }

        void Tracking_OnTapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;

            _viewModel.GoToTrackingOnTappedCommand.Execute(null);
        }

        void WhatsHappening_OnTapped(object sender, EventArgs e)
        {
            var frame = (Frame)sender;

            _viewModel.GoToWhatsHappeningOnTappedCommand.Execute(null);
        }

        /// <summary>
        /// Wired to a TouchEffect completion event, hence a different signature from the other
        /// handlers.
        /// </summary>
        void ControlRepair_OnTapped(Xamarin.Forms.VisualElement sender, TouchEffect.EventArgs.TouchCompletedEventArgs args)
        {
            var frame = (Frame)(object)sender;

            _viewModel.GoToControlRepairOnTappedCommand.Execute(null);
        }
    }
}

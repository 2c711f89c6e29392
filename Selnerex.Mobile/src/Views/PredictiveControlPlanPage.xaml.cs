/*
 * Toggles a chart frame on tap by flipping it about the X axis while fading it, and binds the page
 * to a newly created view model.
 */
using Selnerex.Mobile.Core.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    public partial class PredictiveControlPlanPage : ContentPage
    {
        private PredictiveControlPlanViewModel vm;

        public PredictiveControlPlanPage()
        {
            InitializeComponent();

            BindingContext = vm = new PredictiveControlPlanViewModel();
        }

        private async Task HidenFrame()
        {
            // The fade is not awaited, so it runs alongside the 250 ms rotation, and the frame is
            // hidden only after the rotation ends.
            ChartFrame.FadeTo(0, 250);
            await ChartFrame.RotateXTo(-90, 250);
            ChartFrame.IsVisible = false;
        }

        private async Task ShowFrame()
        {
            // The frame is made visible first so that the fade-in and rotation can be seen.
            ChartFrame.IsVisible = true;
            ChartFrame.FadeTo(1, 250);
            await ChartFrame.RotateXTo(0, 250);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (ChartFrame == null)
            {
                return;
            }

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Whether to hide or show is chosen from the frame's current visibility.
                if (ChartFrame.IsVisible)
                {
                    await HidenFrame();
                }
                else
                {
                    await ShowFrame();
                }
            });
        }
    }
}

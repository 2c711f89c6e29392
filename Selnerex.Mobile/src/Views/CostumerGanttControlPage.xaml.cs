/*
 * Code-behind for a Xamarin.Forms page that resolves its view model, makes it the binding context
 * and starts data loading when the page is constructed. Collection rows come from a template built
 * in code. Tapping toggles a chart frame with a combined fade-and-flip animation. Five other tap
 * handlers each forward to a filter command on the view model.
 */
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using Selnerex.Mobile.Services;
using System.Threading.Tasks;
using Syncfusion.SfChart.XForms;
using System.Runtime.CompilerServices;

namespace Selnerex.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CostumerGanttControlPage : ContentPage
	{
        /// <summary>
        /// Assigned once in the constructor; every tap handler and OnDisappearing rely on it being
        /// set.
        /// </summary>
        CostumerGanttControlViewModel _vm;

        public CostumerGanttControlPage()
		{
			InitializeComponent ();
            // The XAML's row template is empty; the rows are built by LoadDataTemplate (.ActivityTemplate).
            collectionView.ItemTemplate = new DataTemplate(LoadDataTemplate);
			// The same resolved view model serves as the binding target and as the receiver of
			// every command, and loading starts on each new page instance.
			this.BindingContext = _vm = ViewModelLocator.Resolve<CostumerGanttControlViewModel>();
            _vm.LoadDataCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            // Clears the equipment search each time the page leaves the screen.
            _vm.SearchedEquipment = null;
            base.OnDisappearing();
        }

        private async Task HidenFrame()
        {
            // The fade is not awaited, so it runs alongside the 250 ms rotation; awaiting only the
            // rotation hides the frame after the flip ends.
            ChartFrame.FadeTo(0, 250);
            await ChartFrame.RotateXTo(-90, 250);
            this.ChartFrame.IsVisible = false;
        }

        private async Task ShowFrame()
        {
            // The frame is made visible first so the fade-in and rotation back to 0 can be seen.
            this.ChartFrame.IsVisible = true;
            ChartFrame.FadeTo(1, 250);
            await ChartFrame.RotateXTo(0, 250);
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (this.ChartFrame == null)
            {
                return;
            }
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Current visibility picks the direction: a visible frame is hidden, a hidden one
                // is shown.
                if (this.ChartFrame.IsVisible)
                {
                    await HidenFrame();
                }
                else
                {
                    await ShowFrame();
                }
            });
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Each numbered handler runs one view-model command with a null parameter.
            this._vm.EndedSelectedCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            this._vm.HomeSelectedCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            this._vm.InProgressSelectedCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
        {
            this._vm.NTFSelectedCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped_5(object sender, EventArgs e)
        {
            this._vm.NotStartedSelectedCommand.Execute(null);
        }

    }
}

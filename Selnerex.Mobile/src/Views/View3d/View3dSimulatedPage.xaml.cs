/*
 * Xamarin.Forms page code-behind that creates its own view model, makes it the binding context and
 * keeps a reference so event handlers can call it directly. Slider moves are snapped to multiples
 * of a fixed step before reaching the view model, and a tap on the download control asks the view
 * model for its point report. Each handler writes any exception to the console instead of letting
 * it propagate.
 */
using System;
using Selnerex.Mobile.Core.ViewModels.View3d;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views.View3d
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class View3dSimulatedPage : ContentPage
    {
        private View3dSimulatedViewModel _vm;
        /// <summary>
        /// Snapping step for the slider, set to 6 before any slider event can fire.
        /// </summary>
        private int StepValue;
        public View3dSimulatedPage()
        {
            StepValue = 6;
            
            InitializeComponent();

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            BindingContext = _vm = new View3dSimulatedViewModel();
        }

        private void OnTcxRadioButtonCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        private void OnMinRadioButtonCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {

            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }
        
        private void OnSimRadioButtonCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            try
            {
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        private void Slider_OnValueChanged(object sender, ValueChangedEventArgs e)
        {
            try
            {
                // Math.Round uses banker's rounding at midpoints: 20 gives 3.33, so 18; 15 gives
                // 2.5, so 12; 21 gives 3.5, so 24.
                double value = Math.Round(e.NewValue / StepValue);
                _vm.SliderValue = value * StepValue;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        private void TapDownloadSimulation_OnTapped(object sender, EventArgs e)
        {
            try
            {
                // A failure here is only logged to the console, so the user sees no error.
                _vm.DownloadPointReport();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }
    }
}

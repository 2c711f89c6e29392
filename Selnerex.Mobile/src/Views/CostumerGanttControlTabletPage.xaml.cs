/*
 * Code-behind for a tablet page: it resolves its view model from the locator, makes it the binding
 * context, starts a data load, and turns each tap into one of the view model's selection commands.
 */
using System;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerGanttControlTabletPage : ContentPage
    {
        /// <summary>
        /// Holds the resolved view model so the tap handlers can reach its commands without casting
        /// BindingContext.
        /// </summary>
        private CostumerGanttControlViewModel _vm;

        public CostumerGanttControlTabletPage()
        {
            InitializeComponent();
            BindingContext = _vm = ViewModelLocator.Resolve<CostumerGanttControlViewModel>();
            // Runs only once the view model is the binding context, passing no parameter.
            _vm.LoadDataCommand.Execute(null);
        }
       

        /// <summary>
        /// Each numbered handler ignores its sender and event arguments and runs exactly one
        /// selection command with a null parameter.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            _vm.EndedSelectedCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            _vm.HomeSelectedCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            _vm.InProgressSelectedCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped_4(object sender, EventArgs e)
        {
            _vm.NTFSelectedCommand.Execute(null);
        }

        private void TapGestureRecognizer_Tapped_5(object sender, EventArgs e)
        {
            _vm.NotStartedSelectedCommand.Execute(null);
        }
    }
}

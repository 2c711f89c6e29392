/*
 * Routes taps on two controls in a tabbed page to the view model of whichever page is showing in
 * the selected tab. Each handler treats the selected tab as a NavigationPage, checks the type of
 * the top page on its stack, and runs a command on the matching view model obtained from
 * ViewModelLocator.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Core.ViewModels;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CostumerWhatsHappeningTabPage : Controls.ExtendedTabbedPage
    {
        public CostumerWhatsHappeningTabPage()
        {
            InitializeComponent();

            // On Android the tab bar is drawn at the bottom of the screen.
            this.On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
        }
        
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
          NavigationPage navigationPage = this.CurrentPage as NavigationPage;

            // If the top page is neither known type, neither branch runs and the tap does nothing.
            if (navigationPage.CurrentPage is CostumerWhatsHappeningGeyserPage)
            {
                // The command is run with no parameter.
                ViewModelLocator.Resolve<CostumerWhatsHappeningGeyserViewModel>().LoadDataCommand.Execute(null);
            }

            if (navigationPage.CurrentPage is CostumerWhatHappeningPage)
            {
                ViewModelLocator.Resolve<CostumerWhatHappeningViewModel>().LoadDataCommand.Execute(null);
            }
        }

        /// <summary>
        /// Uses the same routing as the handler above, but runs each view model's FiltersCommand.
        /// </summary>
        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            NavigationPage navigationPage = this.CurrentPage as NavigationPage;

            if (navigationPage.CurrentPage is CostumerWhatsHappeningGeyserPage)
            {
                ViewModelLocator.Resolve<CostumerWhatsHappeningGeyserViewModel>().FiltersCommand.Execute(null);
            }

            if (navigationPage.CurrentPage is CostumerWhatHappeningPage)
            {
                ViewModelLocator.Resolve<CostumerWhatHappeningViewModel>().FiltersCommand.Execute(null);
            }
        }
    }
}

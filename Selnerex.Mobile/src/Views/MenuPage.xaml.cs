/*
 * Builds the menu page from its compiled XAML and keeps its content inside the iOS safe area. Each
 * page instance gets a new MenuViewModel as its binding context.
 */
using Acr.UserDialogs;
using Selnerex.Mobile.Core.Extensions;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Helpers;
using Selnerex.Mobile.Resources;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);

            BindingContext = new MenuViewModel();
        }
    }

}

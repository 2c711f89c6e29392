/*
 * Sets up the app's master-detail shell: it keeps iOS content inside the safe area, shows menu and
 * detail side by side on landscape tablets, and hides the menu when a "CloseMenu" message arrives.
 */
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Selnerex.Mobile.Core.Services;
using System;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        public MainPage()
        {
            InitializeComponent();
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            if (Device.Idiom == TargetIdiom.Tablet)
            {
                MasterBehavior = MasterBehavior.SplitOnLandscape;
            }

            Context.MessengerService.Subscribe<string>(this, "CloseMenu",
                sender =>
                {
                    // Only a payload equal to "CloseMenu" hides the menu; any other string leaves
                    // it as it is.
                    if (sender.Equals("CloseMenu"))
                        IsPresented = false;

                }, null);
        }
    }
}

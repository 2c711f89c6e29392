/*
 * A home page with tabs at the bottom. On appearing, it removes the third tab of TabbedPage unless
 * the shift-menu setting is on. A messenger subscription lets other code switch the current tab by
 * index. A tap handler opens the notifications page on the main thread.
 */
using Selnerex.Mobile.Core.Enums;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System;
using static Selnerex.Mobile.Core.Services.Context;
using Selnerex.Mobile.Core.Helpers;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTPage : Controls.ExtendedTabbedPage
    {
        public HomeTPage()
        {
            InitializeComponent();

            // This is an Android-specific platform call, so other platforms keep their default tab
            // bar placement.
            On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(Xamarin.Forms.PlatformConfiguration.AndroidSpecific.ToolbarPlacement.Bottom);

            MessengerService.Subscribe<string, int>("MoveToMyNotificationPage", "MoveToMyNotificationPage", MoveToMyNotificationPage, null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Index 2 is the third tab, and the count check stops RemoveAt from throwing when
            // there are fewer than three tabs.
            if (!Settings.IsShiftMenuEnable && TabbedPage.Children.Count > 2)
            {
                TabbedPage.Children.RemoveAt(2);
            }
        }

        void MoveToMyNotificationPage(string arg1, int arg2)
        {
            try
            {
                // The tab switches only when the message text matches the subscription key. arg2
                // is a zero-based index into Children, so an out-of-range value throws, and the
                // catch writes the error to the console.
                if (arg1.Equals("MoveToMyNotificationPage"))
                {
                    CurrentPage = Children[arg2];
                }
            }
            catch (Exception ex) { System.Console.WriteLine(ex.Message); }
            
        }

        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Navigation runs on the main thread, and both true flags are passed to NavigateTo
            // unchanged.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await NavigationService.NavigateTo(AppPages.MyNotificationsPage, true, true);
            });
        }
    }
}

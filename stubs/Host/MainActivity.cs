// Stands in for: Selnerex.Mobile.Droid's MainActivity (the Android head), which can't be built here: what its OnCreate,
// OnBackPressed and OnPushNotificationOpened do, on the host's platform.
using System;
using System.Collections.Generic;
using System.Linq;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Helpers;
using Rg.Plugins.Popup;
using Xamarin.Forms;

namespace Selnerex.Mobile.Host
{
    /// <summary>
    /// MainActivity's part of the host.
    /// </summary>
    public static partial class HostPlatform
    {
        /// <summary>
        /// The keys `open` accepts: the destinations of the tiles a licence check gates (CostumerMainViewModel,
        /// HomeViewModel, whose security tile opens SafetyPopupPage as a modal), and ApplicationLicensePage, which
        /// App configures but nothing navigates to (it makes the licence check itself, so opening it passes none).
        /// </summary>
        public static readonly string[] LicensedPages =
        {
            "View3dListPage", "PredictiveControlPlanPage", "PredictiveControlPlanTabletPage", "CostumerGanttControlPage",
            "CostumerGanttControlTabletPage", "CostumerConsolidatedPage", "CostumerConsolidatedTabletPage",
            "CostumerTrackingPage", "CostumerTrackingTabletPage", "CostumerWhatsHappeningTabPage",
            "PlannedAssetTabPage", "FlashTypePage", "Register", "ApplicationLicensePage", "AreaListPage", "SafetyPopupPage",
        };

        static readonly object Activity = new object();

        /// <summary>
        /// The NotificationIds of the messages that have arrived since the app started: each arrives once.
        /// </summary>
        static readonly HashSet<string> Arrived = new HashSet<string>();

        /// <summary>
        /// OnCreate after Forms.Init: the registrations (the rest of the platform classes register through
        /// [assembly: Dependency] as on Android), LoadApplication(new App()), and the orientation requests.
        /// The packages' own Init calls have nothing to set up on their stand-ins.
        /// </summary>
        static partial void OnCreate()
        {
            DependencyService.Register<OpenAppService>();
            DependencyService.Register<PushNotificationCancel>();
            DependencyService.Register<PushNotificationPermission>();
            Arrived.Clear();
            new App();
            Context.MessengerService.Subscribe<string>(Activity, "requestLandScape", sender => SetOrientation(true));
            Context.MessengerService.Subscribe<string>(Activity, "requestQuitLandScape", sender => SetOrientation(false));
        }

        static partial void BackPressed(ref bool done)
        {
            done = true;
            if (!Popup.SendBackPressed())
            {
                if (Context.NavigationService.HandleOnBackPressed())
                {
                    BaseOnBackPressed();
                }
            }
        }

        /// <summary>
        /// The notification's extras (all strings here, as MainActivity reads them) go to PushNotificationHelper
        /// once per NotificationId, after the tray entry "id" is cancelled. A message not yet arrived first goes where
        /// the head's Firebase messaging service hands each arriving message: PushNotificationHelper.OnPushReceived.
        /// </summary>
        static partial void PushNotificationOpened(IDictionary<string, string> extras, ref string result)
        {
            result = null;
            if (!extras.TryGetValue(PushNotificationHelper.Type, out var notificationOpened))
            {
                result = "no " + PushNotificationHelper.Type + ": the tap only opens the app";
                return;
            }
            var data = extras.ToDictionary(p => p.Key, p => p.Value);
            var messageId = data.ContainsKey("NotificationId") ? data["NotificationId"] : "";
            if (Arrived.Add(messageId))
            {
                PushNotificationHelper.OnPushReceived(data);
            }
            int.Parse(notificationOpened);
            var notificationid = data.ContainsKey("id") ? int.Parse(data["id"]) : 0;
            new PushNotificationCancel().CancelNotification(notificationid);
            if (Settings.LastNotificationIdOpened.Equals(messageId))
            {
                result = "notification " + messageId + " was opened already";
                return;
            }
            Settings.LastNotificationIdOpened = messageId;
            PushNotificationHelper.OnPushNotificationOpened(data);
        }

        /// <summary>
        /// RegisterForPushNotifications after GetTokenAsync: a token registers the device (nothing is sent without
        /// an access token) and is then stored as Settings.TokenDevice.
        /// </summary>
        static partial void TokenReceived(string token)
        {
            if (!String.IsNullOrEmpty(token))
            {
                System.Threading.Tasks.Task.Run(async () => await Context.DeviceService.RegisterDevice(Settings.Version, token)).Wait();
                Settings.TokenDevice = token;
            }
        }

        static partial void OpenGated(string key, ref string result)
        {
            if (!LicensedPages.Contains(key) || !Enum.TryParse<AppPages>(key, out var page))
            {
                result = "open takes only what a licence check gates: " + string.Join(", ", LicensedPages);
                return;
            }
            var navigation = page == AppPages.SafetyPopupPage ? Context.NavigationService.OpenModal(page) : Context.NavigationService.NavigateTo(page);
            result = navigation.IsFaulted ? "failed: " + navigation.Exception.InnerException : null;
        }
    }
}

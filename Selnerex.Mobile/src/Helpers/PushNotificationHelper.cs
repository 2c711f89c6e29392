/*
 * Handles incoming and tapped push notifications, choosing the action by the numeric value stored
 * under the NotificationTypeId key. On arrival it skips duplicates by comparing the NotificationId
 * with the last one stored in Settings. Type 1 clears the ActivityNotificationOpened flag, and
 * type 5 passes the Slas payload to MyNotificationsViewModel. When a notification is tapped, its
 * system entry is dismissed by the "id" key. Type 1 then opens the main page and signals the
 * notifications page, type 2 opens the commitments page, and type 5 only updates the alert flag.
 * Together, the received handler and the tap handler let a type-1 tap act once per received push.
 */
using System;
using System.Collections.Generic;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.ViewModels;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Selnerex.Mobile.Helpers
{
    public static class PushNotificationHelper
    {
        /// <summary>
        /// Payload key whose value selects how a notification is handled.
        /// </summary>
        public const string Type = "NotificationTypeId";

        public static void RemoveNotification(int notificationId)
        {
            try
            {
                // Ids below 1 are treated as absent, and no cancel call is made.
                if (notificationId < 1)
                {
                    return;
                }

                var pushNotificationCancel = DependencyService.Get<IPushNotificationCancel>();
                pushNotificationCancel.CancelNotification(notificationId);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public static void OnPushReceived(IDictionary<string, string> received)
        {

            // int.Parse throws on a non-numeric type value, and nothing in this method catches
            // that. The key is read before the checks below, so a bad value throws even for users
            // who are filtered out.
            var notificationTypeId = received.ContainsKey(Type) ? int.Parse(received[Type]) : -1;
            var notificationId = received.ContainsKey("NotificationId") ? received["NotificationId"].ToString() : string.Empty;
            var activitiesJson = received.ContainsKey("Activities") ? received["Activities"].ToString() : string.Empty;
            // Every key and value of the payload is written to the console.
            foreach (var pair in received)
            {
                Console.WriteLine("Key = {0}, Value = {1}", pair.Key, pair.Value);
            }

            // Returns only when the user is both logged out and a customer. A logged-out user who
            // is not a customer is still processed.
            if (!Settings.IsLoggedIn && Settings.IsCustomer)
            {
                return;
            }
            if (!received.ContainsKey(Type))
            {
                return;
            }
            // Records the previous last id before it is overwritten below.
            Settings.NotificationIdReceived = Settings.LastNotificationIdReceived;
            // A repeated delivery with the same NotificationId as the last one is ignored.
            if (Settings.LastNotificationIdReceived.Equals(notificationId))
            {
                return;
            }


            Settings.LastNotificationIdReceived = notificationId;
            Settings.PushId = notificationId;
            switch (notificationTypeId)
            {
                case 1:
                    // The alert flag is set only while the app is in the background.
                    Settings.ShowiOSAlert = !App.IsInForeground;
                    // Resets the flag so the next tap on a type-1 notification is handled by
                    // OnPushNotificationOpened.
                    Settings.ActivityNotificationOpened = false;
                    SendActivitiesToPage(received);
                    break;
                case 5:
                    Settings.ShowiOSAlert = !App.IsInForeground;
                    UpdateNotifications(received);
                    break;
            }
        }

        private static void UpdateNotifications(IDictionary<string, string> p)
        {
            // A missing Slas key passes an empty string to the view model.
            var slas = p.ContainsKey("Slas") ? p["Slas"].ToString() : string.Empty;
            var vm = ViewModelLocator.Resolve<MyNotificationsViewModel>();
            vm.SetMyNotifications("", slas);
        }

        public static void OnPushNotificationOpened(IDictionary<string, string> content)
        {
            var notificationTypeId = content.ContainsKey(Type) ? int.Parse(content[Type]) : -1;
            // The "id" value is parsed as an int, and a non-numeric value throws. A missing key
            // gives -1, which skips the dismissal.
            var notificationId = content.ContainsKey("id") ? int.Parse(content["id"].ToString()) : -1;
            if (notificationId > 0)
            {
                RemoveNotification(notificationId);
            }

            if (!content.ContainsKey(Type))
            {
                return;
            }
            switch (notificationTypeId)
            {
                case 1:
                    // Once a tap has been handled, later taps are ignored until OnPushReceived
                    // receives a new type-1 push and clears the flag.
                    if (Settings.ActivityNotificationOpened)
                    {
                        return;
                    }
                    // ProcessActivityNotificationRequest catches its own errors, so the flag below
                    // is set even when navigation fails.
                    ProcessActivityNotificationRequest(content);
                    Settings.ShowiOSAlert = !App.IsInForeground;
                    Settings.ActivityNotificationOpened = true;
                    break;

                // A commitment push (NotificationTypeEnum.Commitment) opens the user's commitments.
                case 2:
                    Settings.ShowiOSAlert = !App.IsInForeground;
                    // The navigation task is not awaited, so this method returns before navigation
                    // finishes.
                    _ = Context.NavigationService.NavigateTo(Core.Enums.AppPages.MyCommitmentPage);
                    break;

                case 5:
                    Settings.ShowiOSAlert = !App.IsInForeground;
                    break;
            }
        }

        private static void SendActivitiesToPage(IDictionary<string, string> p)
        {
            try
            {
                var activitiesJson = p.ContainsKey("Activities") ? p["Activities"].ToString() : string.Empty;

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        public static void ProcessActivityNotificationRequest(IDictionary<string, string> p)
        {
            try
            {
                // The main page is opened first, and the message asking to move to the
                // notifications page is sent after it.
                Context.NavigationService.GoToMainPage();
                Context.MessengerService.Send("MoveToMyNotificationPage", "MoveToMyNotificationPage", 2);
                SendActivitiesToPage(p);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }
}

/*
 * Open finds the activity's planned asset in the device store or builds a minimal one from the
 * activity, attaches the activity and navigates to the planned asset page. LoadNotifications then
 * reads PlannedAsset.Activity, so it finds nothing to load until Open has set it. The activity id
 * is used to fetch the notifications from the server. Choosing a notification navigates first and
 * then sends it with the message.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The notifications sent for an activity of a planned asset. Choosing one hands it to the
    /// detail page through the "OpenNotificationDetail" message.
    /// </summary>
    public class PlannedAssetViewModel : BaseViewModel
    {
        private PlannedAsset _plannedAsset;
        private bool _emptyMessageIsVisible;

        public PlannedAssetViewModel()
        {
            Notifications = new ObservableCollection<Notification>();
            OpenNotificationDetailCommand = new RelayCommand<Notification>(async n => await OpenNotificationDetail(n));
        }

        public ObservableCollection<Notification> Notifications { get; }

        public ICommand OpenNotificationDetailCommand { get; set; }

        public PlannedAsset PlannedAsset
        {
            get => _plannedAsset;
            set => Set(ref _plannedAsset, value);
        }

        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }

        /// <summary>
        /// Opens the page of the activity's planned asset (the device's synchronised copy) with the
        /// reports sent on that activity.
        /// </summary>
        public async Task Open(Activity activity)
        {
            if (activity == null)
                return;

            var plannedAsset = activity.PlannedAssetId.HasValue ? await PlannedAssetSqlService.GetById(activity.PlannedAssetId.Value) : null;
            // Without a PlannedAssetId, or with no local copy found, a new asset carries the
            // activity's id (Guid.Empty when absent), name and project.
            PlannedAsset = plannedAsset ?? new PlannedAsset { PlannedAssetId = activity.PlannedAssetId ?? Guid.Empty, Name = activity.Name, ProjectId = activity.ProjectId };
            // Set on whichever asset was chosen, since LoadNotifications returns early when
            // Activity is null.
            PlannedAsset.Activity = activity;
            await NavigationService.NavigateTo(AppPages.PlannedAssetPage);
        }

        /// <summary>
        /// Loads the notifications of the planned asset's activity; errors leave the list empty.
        /// </summary>
        public async Task LoadNotifications()
        {
            // Cleared before the null check, so a skipped or failed load never leaves the previous
            // asset's notifications showing.
            Notifications.Clear();
            EmptyMessageIsVisible = false;
            if (PlannedAsset?.Activity == null)
                return;

            try
            {
                IsBusy = true;
                var result = await NotificationService.GetNotifications(PlannedAsset.Activity.ActivityId);
                // A null result or null Dtos adds nothing and leaves the list empty.
                result?.Dtos?.ForEach(Notifications.Add);
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                IsBusy = false;
                // Set in finally so the empty message also shows after an error or an unauthorized
                // response.
                EmptyMessageIsVisible = Notifications.Count == 0;
            }
        }

        private async Task OpenNotificationDetail(Notification notification)
        {
            if (notification == null)
                return;

            await NavigationService.NavigateTo(AppPages.NotificationDetailPage);
            // Sent only after the navigation has completed, with this view model as sender and the
            // notification as payload.
            MessengerService.Send(this, "OpenNotificationDetail", notification);
        }
    }
}

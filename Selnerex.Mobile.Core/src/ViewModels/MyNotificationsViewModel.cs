/*
 * Shows two kinds of items in one list. Notifications arrive with a push and are kept only in
 * memory in _received; open SLAs are kept in _slas and stored on the device. LoadData fills the
 * SLAs from the server when online and from the device otherwise, SetMyNotifications applies a
 * push, and KeepOnDevice stores new SLAs while carrying over which were read. Show merges both
 * lists for the page, and opening an item marks it read, stores that for an SLA, then opens the
 * SLA detail.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Essentials;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The user's notifications and open SLAs, newest first. The SLAs come from the server and are
    /// kept on the device, so offline the last ones received are listed; the read state of each
    /// is kept with them. A push (SetMyNotifications) or a "ReloadMyNotifications" message
    /// refreshes the list.
    /// </summary>
    public class MyNotificationsViewModel : BaseViewModel
    {
        private ObservableCollection<SlaNotificationItem> _notifications;
        /// <summary>
        /// Notifications from the last push; they are never written to the device.
        /// </summary>
        private List<SlaNotificationItem> _received = new List<SlaNotificationItem>();
        /// <summary>
        /// The SLAs on screen, the same objects that were last stored.
        /// </summary>
        private List<SlaNotificationItem> _slas = new List<SlaNotificationItem>();
        private SlaNotificationItem _selectedNotification;
        private bool _isRefreshing;
        private bool _emptyMessageIsVisible;

        public MyNotificationsViewModel()
        {
            Notifications = new ObservableCollection<SlaNotificationItem>();
            LoadDataCommand = new RelayCommand(async () => await LoadData());
            // The message payload is ignored; any "ReloadMyNotifications" runs a full load.
            MessengerService.Subscribe<string>(this, "ReloadMyNotifications", _ => LoadDataCommand.Execute(null));
        }

        public ICommand LoadDataCommand { get; set; }

        public ObservableCollection<SlaNotificationItem> Notifications
        {
            get => _notifications;
            set => Set(ref _notifications, value);
        }

        /// <summary>
        /// Choosing a notification opens its detail.
        /// </summary>
        public SlaNotificationItem SelectedNotification
        {
            get => _selectedNotification;
            set
            {
                Set(ref _selectedNotification, value);
                if (value != null)
                    OpenDetail(value).ConfigureAwait(true);
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }

        public async Task LoadData()
        {
            try
            {
                IsBusy = true;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    var slas = await SLAService.GetOpenSLAsCurrentUser();
                    // A null answer keeps the SLAs already in memory, and the finally block still
                    // shows them.
                    if (slas == null)
                        return;
                    await KeepOnDevice(slas);
                }
                else
                {
                    // Only SLAs are stored, so every stored item is one.
                    var stored = await SLANotificationSqlService.GetAllNotificationQueue();
                    _slas = stored?.ToList() ?? new List<SlaNotificationItem>();
                    _slas.ForEach(s => s.IsSLA = true);
                }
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
                // Runs on success, failure and early return alike, so the page always reflects
                // what is in memory and the busy and refresh indicators clear.
                Show();
                IsBusy = false;
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Called with the JSON lists a push carries: notifications, and the user's open SLAs. An
        /// empty SLA list means only that they changed, so they are read from the server again.
        /// </summary>
        public async void SetMyNotifications(string notifications, string slas)
        {
            try
            {
                if (!string.IsNullOrEmpty(notifications))
                    _received = JsonConvert.DeserializeObject<List<SlaNotificationItem>>(notifications) ?? _received;
                // The notifications are taken before this, so the reload's Show already lists
                // them.
                if (string.IsNullOrEmpty(slas))
                {
                    await LoadData();
                    return;
                }
                var open = JsonConvert.DeserializeObject<List<SlaNotificationItem>>(slas);
                if (open != null)
                    await KeepOnDevice(open);
                Show();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Replaces the stored SLAs with these, keeping those already read as read.
        /// </summary>
        private async Task KeepOnDevice(List<SlaNotificationItem> slas)
        {
            // Read state is looked up by FlashId in the rows stored before they are deleted. For
            // example, if SLA X was opened earlier and comes again with NotRead set, it is shown
            // and stored as read. This reading must come before DeleteAll, which removes those
            // rows.
            slas.ForEach(s => s.IsSLA = true);
            _slas = slas;
            var stored = await SLANotificationSqlService.GetAllNotificationQueue();
            var read = stored?.Where(s => !s.NotRead).Select(s => s.FlashId).ToList() ?? new List<Guid>();
            slas.Where(s => read.Contains(s.FlashId)).ToList().ForEach(s => s.NotRead = false);
            // Everything stored is replaced by this list, so SLAs no longer open drop off the
            // device.
            await SLANotificationSqlService.DeleteAll();
            await SLANotificationSqlService.SaveAllNotification(slas);
            // Follow-ups are flattened from the SLAs that have any and stored in one list.
            await SLANotificationSqlService.SaveAllFc(slas.Where(s => s.HasFCs).SelectMany(s => s.FollowingAndControls).ToList());
        }

        private void Show()
        {
            // For example, a pushed notification dated later than every SLA is listed first.
            Notifications = new ObservableCollection<SlaNotificationItem>(_received.Concat(_slas).OrderByDescending(n => n.Date));
            EmptyMessageIsVisible = !Notifications.Any();
        }

        private async Task OpenDetail(SlaNotificationItem notification)
        {
            if (notification == null)
                return;
            try
            {
                // Only an unread item writes anything. A notification that is not an SLA is marked
                // read in memory only, and that mark is lost when _received is replaced.
                if (notification.NotRead)
                {
                    notification.NotRead = false;
                    if (notification.IsSLA)
                        await SLANotificationSqlService.SaveNotification(notification);
                    Show();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            // SetSla is started before navigating and awaited after, so the SLA loads while the
            // page opens. This part is outside the try, so its exceptions reach the caller.
            var detail = ViewModelLocator.Resolve<SlaNotificationDetailViewModel>();
            var loading = detail.SetSla(notification);
            await NavigationService.NavigateTo(AppPages.SlaNotificationDetailPage);
            await loading;
        }
    }
}

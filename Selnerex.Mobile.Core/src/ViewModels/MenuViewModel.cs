/*
 * Backs the side menu. Its commands log out, go home, list the notification queue, open WhatsApp,
 * jump to company and branch selection, and switch an online or offline flag. Two messenger
 * subscriptions keep the header current: one reloads the employee's name and avatar from the
 * server, and the other copies Settings.Role into Role. UserFullName and Avatar read and write
 * Settings directly, so ReloadEmployee raises their change notifications itself after updating
 * Settings.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        private bool _loadingEmployee;
        private bool _isDebug;
        private string _role;
        private bool _isOnline;
        private bool _isOffline;
        public ICommand LogoutCommand { get; set; }
        public ICommand HomeCommand { get; set; }
        public ICommand QueueCommand { get; set; }
        public ICommand WhatsAppCommand { get; set; }
        public ICommand CustomerCommand { get; set; }
        public ICommand SetOfflineCommand { get; set; }
        public ICommand SetOnlineCommand { get; set; }
        public MenuViewModel()
        {
            LogoutCommand = new RelayCommand(OnLogoutClicked);
            HomeCommand = new RelayCommand(OnHomeClicked);
            QueueCommand = new RelayCommand(OnQueueClicked);
            WhatsAppCommand = new RelayCommand(async () => { await OnWhatsAppClicked(); });
            CustomerCommand = new RelayCommand(OnCustomerPage);
            SetOfflineCommand = new RelayCommand(OnSetOffline);
            SetOnlineCommand = new RelayCommand(OnSetOnline);

            Context.MessengerService.Subscribe<string>(this, "UpdateAvatarInMenuBar", (sender) =>
            {
                // The reload runs only when the payload equals the message name, the same
                // convention OnHomeClicked uses when it sends messages.
                if (sender.Equals("UpdateAvatarInMenuBar"))
                {
                    ReloadEmployee();
                }
            });

            Context.MessengerService.Subscribe<string>(this, "UpdateRoleInMenuBar", (sender) =>
            {
                // This runs for any payload. Role stays null until this message arrives, then
                // shows the current Settings.Role wrapped in parentheses.
                this.Role = "(" + Settings.Role + ")";
            });

            IsDebug = false;
            // Connectivity is sampled once here; nothing in this class updates the flags when the
            // network later changes.
            IsOnline = Connectivity.NetworkAccess == NetworkAccess.Internet;
            IsOffline = !IsOnline;
        }

        private void OnSetOffline()
        {
            try
            {
                // Only in debug mode does the flag flip and get saved to Settings.IsOnline. With
                // IsDebug false, as the constructor sets it, both flags are cleared and Settings
                // is left untouched.
                if (IsDebug)
                {
                    IsOffline = true;
                    IsOnline = !IsOffline;
                    Settings.IsOnline = IsOnline;
                }
                else
                {
                    IsOffline = false;
                    IsOnline = false;
                }
            }
            catch (Exception)
            {

            }
        }

        private void OnSetOnline()
        {
            try
            {
                // This mirrors OnSetOffline with the roles of the two flags swapped.
                if (IsDebug)
                {
                    IsOnline = true;
                    IsOffline = !IsOnline;
                    Settings.IsOnline = IsOnline;
                }
                else
                {
                    IsOffline = false;
                    IsOnline = false;
                }
            }catch(Exception)
            {

            }
        }

        private void OnCustomerPage()
        {
           Context.NavigationService.SetMainPageNotNavigable(AppPages.SelectCompanyAndBranchPage);
        }

        private async Task OnWhatsAppClicked()
        {
            // Opens the WhatsApp app through its URI scheme with a fixed phone number; Launcher
            // errors are not caught here.
            await Launcher.OpenAsync(new Uri("whatsapp://send?phone=+15555550100"));
        }

        private async void OnQueueClicked()
        {
            // Only the SqlId of each queued notification is written to the console; a null result
            // ends the method.
            ObservableCollection<Notification> notificationQueue = await Context.NotificationSqlService.GetAllNotificationQueue();
            if (notificationQueue == null) return;
            foreach (var item in notificationQueue)
            {
                Console.WriteLine("->>>>>>>>>>>> OnQueueClicked: " + item.NotificationSqlId.ToString());
            }
        }

        private void OnHomeClicked()
        {
            // Each payload repeats its message name, matching the check the subscribers make.
            Context.MessengerService.Send("OnApplicationLicense", "OnApplicationLicense");
            Context.MessengerService.Send("CloseMenu", "CloseMenu");
        }

        private async void OnLogoutClicked()
        {
            try
            {
                // The server is asked to remove the device only when both a push token and an
                // access token are stored.
                if (!string.IsNullOrWhiteSpace(Settings.TokenDevice) && !string.IsNullOrWhiteSpace(Settings.AccessToken))
                {
                    await Context.DeviceService.DeleteDevice(Settings.Version, Settings.TokenDevice);
                }

                // LogOut runs after the device deletion, so that call still sees the current
                // settings. If the deletion throws, the catch skips both logout and navigation.
                Settings.LogOut();
                Context.NavigationService.GoToLoginPage();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }

        private async void ReloadEmployee()
        {
            try
            {
                // This guard stops overlapping reloads when several avatar messages arrive close
                // together. The finally block resets it, including after the early return.
                if (LoadingEmployee) return;

                LoadingEmployee = true;

                var employee = await Context.UserService.GetMeByIdentityId(Settings.IdentityId.ToString());

                if (employee == null)
                {
                    UserMessage = Context.ResourceContainerService.GetString("SomethingWentWrong_TryAgain");
                    return;
                }

                Settings.UserFullName = $"{employee.EmployeeName} {employee.EmployeeSurname}";
                Settings.EmployeeName = $"{employee.EmployeeName}";
                Settings.EmployeeSurname = $"{employee.EmployeeSurname}";
                Settings.AvatarId = employee.EmployeePreferences?.AvatarId ?? Guid.Empty;
                Settings.Avatar = employee.AvatarUrl;
                // UserFullName and Avatar have no notifying setters, so their bindings are
                // refreshed by hand after Settings changes.
                OnPropertyChanged(nameof(UserFullName));
                OnPropertyChanged(nameof(Avatar));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                LoadingEmployee = false;
            }
        }

        public bool LoadingEmployee
        {
            get => _loadingEmployee;
            set => Set(ref _loadingEmployee, value);
        }

        public string UserFullName
        {
            get { return Settings.UserFullName; }
            set { Settings.UserFullName = value; } 
        }

        public string Avatar
        {
            get { return Settings.Avatar; }
            set { Settings.Avatar = value; }
        }

        public string Version
        {
            get
            {
                // Produces "v.<version> (build <build>)" from the installed app's version and
                // build strings.
                return "v." + AppInfo.VersionString + " (build " + AppInfo.BuildString + ")";
            }
        }

        public bool IsDebug
        {
            get => _isDebug;
            set { Set(ref _isDebug, value); }
        }

        public string Role
        {
            get { return _role; }
            set { Set(ref _role, value); }
        }

        public bool IsOnline
        {
            get => _isOnline;
            set { Set(ref _isOnline, value); }
        }

        public bool IsOffline
        {
            get => _isOffline;
            set { Set(ref _isOffline, value); }
        }

    }
}

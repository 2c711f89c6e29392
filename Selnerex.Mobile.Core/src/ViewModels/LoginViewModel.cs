/*
 * Signs an employee in. LoginCommand runs OnLoginClicked, which checks the user name against an
 * e-mail pattern, authenticates through Context.UserService, then loads the identity's user info
 * and the matching employee record. Each failed step writes a localized text to UserMessage and
 * stops. On success the employee's name, ids, avatar, company and role are written into Settings,
 * and the app moves to the company and branch page. UserName and RememberCredentials read and
 * write Settings directly, while Password is held here and preloaded from Settings only when
 * credentials are remembered.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private string _showOrHideEyeIcon;
        private bool _showOrHidePassword;
        private string _password;

        public LoginViewModel()
        {
            // The stored password is used only when remembering is on; otherwise the password box
            // starts blank.
            _password = Settings.RememberUserCredentials ? Settings.PasswordCredential : string.Empty;
            // This assigns through the property setter rather than the field, so ShowOrHideEyeIcon
            // is also initialized, to eyes_hide.svg.
            ShowOrHidePassword = true;
            LoginCommand = new RelayCommand(OnLoginClicked);
            ShowOrHidePasswordCommand = new RelayCommand(ShowOrHidePasswordTapped);
        }

        private void ShowOrHidePasswordTapped()
        {
            ShowOrHidePassword = !ShowOrHidePassword;
        }

        /// <summary>
        /// This is async void because a RelayCommand runs it, so every exception is handled in the
        /// catch blocks. The finally block clears IsBusy on every exit, including the early
        /// returns.
        /// </summary>
        private async void OnLoginClicked()
        {
            try
            {
                MessageVisibility = true;
                UserMessage = string.Empty;
                string emailCorrecto = @"^(?("")("".+?(?<!\\)""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$";
                
                if (!Regex.IsMatch(UserName, emailCorrecto))
                {
                    UserMessage = Context.ResourceContainerService.GetString("InvalidEmailFormat");
                    return;
                }

                if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
                {
                    UserMessage = Context.ResourceContainerService.GetString("EnterYourUsernameAndPassword");
                    return;
                }

                // IsBusy is raised only after the local checks pass, so the busy state covers just
                // the network calls.
                IsBusy = true;

                var isAuthenticated = await Context.UserService.AuthenticateAsync(UserName, Password);

                if (!isAuthenticated)
                {
                    UserMessage = Context.ResourceContainerService.GetString("IncorrectUsernameOrPassword");
                    return;
                }

                var subUser = await Context.UserService.GetUserInfo();

                if (subUser == null)
                {
                    UserMessage = Context.ResourceContainerService.GetString("SomethingWentWrong_TryAgain");
                    return;
                }

                var employee = await Context.UserService.GetMeByIdentityId(subUser.sub.ToString());

                if (employee == null)
                {
                    UserMessage = Context.ResourceContainerService.GetString("SomethingWentWrong_TryAgain");
                    return;
                }
                // IsCustomer is reset first and becomes true only in the role branch below, so a
                // previous session's value never carries over.
                Settings.IsCustomer = false;
                Settings.UserFullName = $"{employee.EmployeeName} {employee.EmployeeSurname}";
                Settings.EmployeeName = $"{employee.EmployeeName}";
                Settings.EmployeeSurname = $"{employee.EmployeeSurname}";
                Settings.UserId = employee.EmployeeId;
                Settings.IdentityId = subUser.sub;
                Settings.AvatarId = employee.EmployeePreferences?.AvatarId ?? Guid.Empty;
                Settings.Avatar = employee.AvatarUrl;
                Settings.UserPositionId = employee.PositionId ?? Guid.Empty;
                // When the employee has no company, Settings.CompanyId keeps whatever it held
                // before.
                if (employee.CompanyId != null) Settings.CompanyId = (Guid)employee.CompanyId;

                Settings.IsLoggedIn = true;
                // UserName reads Settings.UsernameCredential, so when remembering is off this also
                // empties the UserName property.
                Settings.UsernameCredential = Settings.RememberUserCredentials ? UserName : string.Empty;
                Settings.PasswordCredential = Settings.RememberUserCredentials ? Password : string.Empty;
                RememberCredentials = Settings.RememberUserCredentials;

                // An employee holding the role with id 58 is flagged as a customer and takes that
                // role's name and id. FirstOrDefault cannot return null here because Any just
                // matched the same id.
                if (employee.Roles != null && employee.Roles.Any(r => r.RoleId == 58))
                {
                    Settings.IsCustomer = true;
                    Settings.Role = employee.Roles.FirstOrDefault(r => r.RoleId == 58).Name;
                    Settings.RoleId = employee.Roles.FirstOrDefault(r => r.RoleId == 58).RoleId;
                } else
                {
                    // Otherwise the first role marked IsApp is used. With a null list, no roles or
                    // no IsApp role, Role becomes an empty string and RoleId becomes 0.
                    Settings.Role = employee.Roles != null && employee.Roles.Any() ? employee.Roles.FirstOrDefault(r => r.IsApp)?.Name ?? "" : "";
                    Settings.RoleId = employee.Roles != null && employee.Roles.Any() ? employee.Roles.FirstOrDefault(r => r.IsApp)?.RoleId ?? 0 : 0;
                }
                
                Context.ApplicationFunctionHelper.GetApplicationFunction();
                // Navigation happens before device registration, so a registration failure shows
                // as a toast after the page has already changed.
                Context.NavigationService.SetMainPageNotNavigable(AppPages.SelectCompanyAndBranchPage);
                if (!string.IsNullOrWhiteSpace(Settings.TokenDevice))
                {
                    await RegisterDevice();
                }
            }
            catch (UnauthorizedAccessException)
            {
                // An UnauthorizedAccessException ends the attempt with no message; finally still
                // clears IsBusy.
                return;
            }
            catch (Exception ex)
            {
                // Any other failure shows the exception's message both in UserMessage and as a
                // toast.
                UserMessage = ex.Message;
                Context.Toast.ShowToast(UserMessage);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async System.Threading.Tasks.Task RegisterDevice()
        {
            await Context.DeviceService.RegisterDevice(Settings.Version, Settings.TokenDevice);
        }

        public ICommand LoginCommand { get; set; }
        
        public ICommand ShowOrHidePasswordCommand { get; set; }


        public bool RememberCredentials
        {
            get { return Settings.RememberUserCredentials; }
            set { Settings.RememberUserCredentials = value; }
        }

        public string UserName
        {
            get { return Settings.UsernameCredential; }
            set { Settings.UsernameCredential = value; }
        }

        /// <summary>
        /// Only Password raises change notifications through Set; UserName and RememberCredentials
        /// write to Settings without notifying.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { Set(ref _password, value); }
        }

        public string ShowOrHideEyeIcon
        {
            get => _showOrHideEyeIcon;
            set => Set(ref _showOrHideEyeIcon, value);
        }

        public bool ShowOrHidePassword
        {
            get => _showOrHidePassword;
            set
            {
                // The field is assigned directly, so the change is raised even when the value is
                // unchanged. The icon is updated first so both bindings refresh together.
                _showOrHidePassword = value;
                ShowOrHideEyeIcon = _showOrHidePassword ? "eyes_hide.svg" : "eyes_open.svg";
                OnPropertyChanged(nameof(ShowOrHidePassword));
            }
        }
}
}

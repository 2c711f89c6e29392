/*
 * Stores session, permission and display values as typed static properties over an ISettings
 * store, each one reading with GetValueOrDefault and writing with AddOrUpdateValue under a key
 * equal to its own property name. A read falls back to the property's own default when its key is
 * absent, so removing a key brings back that default rather than null. LogOut removes the session
 * keys and then calls RemoveFlashes for the send permissions, while SetEvaluator sets all the
 * CanSend flags to true in one step. Version, AppId and CompressionQuality are plain static fields
 * held in memory; every other value goes through the store, so all callers share one copy.
 */
using Plugin.Settings.Abstractions;
using System;
using Xamarin.Essentials;
using System.IO.Compression;
using Selnerex.Mobile.Core.Services;

namespace Selnerex.Mobile.Core.Helpers
{
    /// <summary>
    /// Static facade over the device settings store; every property reads and writes the key given
    /// by its own nameof, so renaming a property orphans the value already saved under the old
    /// name.
    /// </summary>
    public class Settings
    {

        /// <summary>
        /// Resolved on every access, so all properties follow whatever store Context.Settings holds
        /// at that moment.
        /// </summary>
        private static ISettings AppSettings => Context.Settings;

        /// <summary>
        /// Shared fallback for the string settings that pass it by name; with an empty string,
        /// absent keys read back as empty and not null, so callers can check length or emptiness
        /// without a null check.
        /// </summary>
        private static readonly string SettingsDefault = string.Empty;
        /// <summary>
        /// Used only by ShowiOSAlert, ActivityNotificationOpened, HubError and HasElementInQueue;
        /// the other bool properties pass false or true directly, so changing this value affects
        /// only those four.
        /// </summary>
        private static readonly bool SettingsDefaultBoolean = false;

        /// <summary>
        /// A plain mutable static field and not a stored setting, so any assignment lasts only for
        /// the current process and is never written to the store.
        /// </summary>
        public static int Version = 2;

        /// <summary>
        /// id de la aplicacion para httpservice
        /// </summary>
        public static int AppId = 8;

        /// <summary>
        /// Unlike the other strings, this and the notification ids default through SettingsDefault;
        /// both defaults are empty strings, so behaviour is the same.
        /// </summary>
        public static string TokenDevice
        {
            get => AppSettings.GetValueOrDefault(nameof(TokenDevice), SettingsDefault);
            set => AppSettings.AddOrUpdateValue(nameof(TokenDevice), value);
        }

        /// <summary>
        /// Removed by LogOut together with RefreshToken and TokenExpiresIn, so after log out it
        /// reads back as an empty string and the three tokens never hold values from different
        /// sessions.
        /// </summary>
        public static string AccessToken
        {
            get => AppSettings.GetValueOrDefault(nameof(AccessToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(AccessToken), value);
        }

        /// <summary>
        /// Holds no time of its own; only TokenExpiresIn carries the expiry, and LogOut removes
        /// both.
        /// </summary>
        public static string RefreshToken
        {
            get => AppSettings.GetValueOrDefault(nameof(RefreshToken), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(RefreshToken), value);
        }

        /// <summary>
        /// The default is computed at read time, so with no stored value the token always looks as
        /// if it expires right now.
        /// </summary>
        public static DateTime TokenExpiresIn
        {
            // DateTime.Now already has a local Kind, so ToLocalTime leaves it unchanged. Example:
            // with no key, a read at 10:00:00.000 returns 10:00:00.000, and a check against
            // DateTime.Now taken just after it finds the token already expired.
            get => AppSettings.GetValueOrDefault(nameof(TokenExpiresIn), DateTime.Now.ToLocalTime());
            set => AppSettings.AddOrUpdateValue(nameof(TokenExpiresIn), value);
        }

        /// <summary>
        /// Stored apart from EmployeeName and EmployeeSurname; nothing here builds one from the
        /// others, so each must be written on its own, and LogOut removes all three.
        /// </summary>
        public static string UserFullName
        {
            get => AppSettings.GetValueOrDefault(nameof(UserFullName), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(UserFullName), value);
        }

        public static string EmployeeName
        {
            get => AppSettings.GetValueOrDefault(nameof(EmployeeName), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(EmployeeName), value);
        }

        public static string EmployeeSurname
        {
            get => AppSettings.GetValueOrDefault(nameof(EmployeeSurname), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(EmployeeSurname), value);
        }

        /// <summary>
        /// Only the Avatar key is removed on log out; AvatarId and IdentityId survive it.
        /// </summary>
        public static string Avatar { get => AppSettings.GetValueOrDefault(nameof(Avatar), string.Empty); set => AppSettings.AddOrUpdateValue(nameof(Avatar), value); }

        /// <summary>
        /// Guid.Empty marks an absent value for every Guid setting here except SelnerexId, so code
        /// reading these compares with Guid.Empty rather than null.
        /// </summary>
        public static Guid AvatarId
        {
            get => AppSettings.GetValueOrDefault(nameof(AvatarId), Guid.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(AvatarId), value);
        }

        public static Guid IdentityId
        {
            get => AppSettings.GetValueOrDefault(nameof(IdentityId), Guid.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(IdentityId), value);
        }

        /// <summary>
        /// LogOut removes this key but not IdentityId, so after log out UserId reads Guid.Empty
        /// while IdentityId still returns the last stored value.
        /// </summary>
        public static Guid UserId
        {
            get => AppSettings.GetValueOrDefault(nameof(UserId), Guid.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(UserId), value);
        }

        /// <summary>
        /// Not in LogOut's removal list, so it keeps the last stored position until it is written
        /// again.
        /// </summary>
        public static Guid UserPositionId
        {
            get => AppSettings.GetValueOrDefault(nameof(UserPositionId), Guid.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(UserPositionId), value);
        }

        /// <summary>
        /// Removed on log out, so it reads back as false until a login sets it again.
        /// </summary>
        public static bool IsLoggedIn { get => AppSettings.GetValueOrDefault(nameof(IsLoggedIn), false); set => AppSettings.AddOrUpdateValue(nameof(IsLoggedIn), value); }

        public static string UsernameCredential
        {
            get => AppSettings.GetValueOrDefault(nameof(UsernameCredential), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(UsernameCredential), value);
        }

        /// <summary>
        /// Kept across log out when RememberUserCredentials is true; otherwise LogOut removes it
        /// together with the user name.
        /// </summary>
        public static string PasswordCredential
        {
            get => AppSettings.GetValueOrDefault(nameof(PasswordCredential), string.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(PasswordCredential), value);
        }

        /// <summary>
        /// LogOut reads this flag but never removes it, so the choice stays stored and applies
        /// again at the next log out.
        /// </summary>
        public static bool RememberUserCredentials { get => AppSettings.GetValueOrDefault(nameof(RememberUserCredentials), false); set => AppSettings.AddOrUpdateValue(nameof(RememberUserCredentials), value); }

        /// <summary>
        /// LogOut removes this key along with SelectedBranchId and SelectedCompanyId, so a new
        /// session starts with no project, branch or company chosen and each reads Guid.Empty.
        /// </summary>
        public static Guid ProjectSelected
        {
            get => AppSettings.GetValueOrDefault(nameof(ProjectSelected), Guid.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(ProjectSelected), value);
        }

        public static Guid SelectedBranchId
        {
            get => AppSettings.GetValueOrDefault(nameof(SelectedBranchId), Guid.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(SelectedBranchId), value);
        }

        /// <summary>
        /// A different key from CompanyId: LogOut removes this one and leaves CompanyId, so the two
        /// can hold different values after log out.
        /// </summary>
        public static Guid SelectedCompanyId
        {
            get => AppSettings.GetValueOrDefault(nameof(SelectedCompanyId), Guid.Empty);
            set => AppSettings.AddOrUpdateValue(nameof(SelectedCompanyId), value);
        }

        #region Color ApplicationFunctions
        /// <summary>
        /// Every colour falls back to the same hex value when nothing has been stored for that
        /// function.
        /// </summary>
        public static string RerColor { get => AppSettings.GetValueOrDefault(nameof(RerColor), "#FAFAFA"); set => AppSettings.AddOrUpdateValue(nameof(RerColor), value); }

        /// <summary>
        /// No colour key is removed by LogOut, so the last stored colours stay in place for the
        /// next session.
        /// </summary>
        public static string SlaColor { get => AppSettings.GetValueOrDefault(nameof(SlaColor), "#FAFAFA"); set => AppSettings.AddOrUpdateValue(nameof(SlaColor), value); }

        public static string PreColor { get => AppSettings.GetValueOrDefault(nameof(PreColor), "#FAFAFA"); set => AppSettings.AddOrUpdateValue(nameof(PreColor), value); }

        public static string FreColor { get => AppSettings.GetValueOrDefault(nameof(FreColor), "#FAFAFA"); set => AppSettings.AddOrUpdateValue(nameof(FreColor), value); }

        public static string TrColor { get => AppSettings.GetValueOrDefault(nameof(TrColor), "#FAFAFA"); set => AppSettings.AddOrUpdateValue(nameof(TrColor), value); }

        public static string FcColor { get => AppSettings.GetValueOrDefault(nameof(FcColor), "#FAFAFA"); set => AppSettings.AddOrUpdateValue(nameof(FcColor), value); }

        public static string GiColor { get => AppSettings.GetValueOrDefault(nameof(GiColor), "#FAFAFA"); set => AppSettings.AddOrUpdateValue(nameof(GiColor), value); }

        public static string ClColor { get => AppSettings.GetValueOrDefault(nameof(ClColor), "#FAFAFA"); set => AppSettings.AddOrUpdateValue(nameof(ClColor), value); }

        /// <summary>
        /// Colours are plain strings returned exactly as stored; these properties do not check
        /// their format.
        /// </summary>
        public static string ReraColor { get => AppSettings.GetValueOrDefault(nameof(ReraColor), "#FAFAFA"); set => AppSettings.AddOrUpdateValue(nameof(ReraColor), value); }
        #endregion

        #region Send Flashes ApplicationFunctions
        /// <summary>
        /// RemoveFlashes removes all of these keys, so after log out each one reads back as false.
        /// </summary>
        public static bool ApplicationFunctionSendFlashes { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionSendFlashes), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionSendFlashes), value); }

        /// <summary>
        /// SetEvaluator sets this and every other CanSend flag to true at once, and RemoveFlashes
        /// removes them all; each can also be set on its own here.
        /// </summary>
        public static bool CanSendRER { get => AppSettings.GetValueOrDefault(nameof(CanSendRER), false); set => AppSettings.AddOrUpdateValue(nameof(CanSendRER), value); }

        public static bool CanSendSLA { get => AppSettings.GetValueOrDefault(nameof(CanSendSLA), false); set => AppSettings.AddOrUpdateValue(nameof(CanSendSLA), value); }

        public static bool CanSendPRE { get => AppSettings.GetValueOrDefault(nameof(CanSendPRE), false); set => AppSettings.AddOrUpdateValue(nameof(CanSendPRE), value); }

        public static bool CanSendFRE { get => AppSettings.GetValueOrDefault(nameof(CanSendFRE), false); set => AppSettings.AddOrUpdateValue(nameof(CanSendFRE), value); }

        public static bool CanSendTR { get => AppSettings.GetValueOrDefault(nameof(CanSendTR), false); set => AppSettings.AddOrUpdateValue(nameof(CanSendTR), value); }

        public static bool CanSendFC { get => AppSettings.GetValueOrDefault(nameof(CanSendFC), false); set => AppSettings.AddOrUpdateValue(nameof(CanSendFC), value); }

        public static bool CanSendGI { get => AppSettings.GetValueOrDefault(nameof(CanSendGI), false); set => AppSettings.AddOrUpdateValue(nameof(CanSendGI), value); }

        public static bool CanSendCLO { get => AppSettings.GetValueOrDefault(nameof(CanSendCLO), false); set => AppSettings.AddOrUpdateValue(nameof(CanSendCLO), value); }

        public static bool CanSendRERA { get => AppSettings.GetValueOrDefault(nameof(CanSendRERA), false); set => AppSettings.AddOrUpdateValue(nameof(CanSendRERA), value); }
        #endregion


        /// <summary>
        /// Declared outside the Send Flashes region, yet RemoveFlashes still removes it, as it does
        /// ApplicationFunctionSendDraft and ApplicationFunctionView3d, so all three read false
        /// after that call.
        /// </summary>
        public static bool ApplicationFunctionSendNotification { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionSendNotification), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionSendNotification), value); }

        public static bool ApplicationFunctionSendDraft { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionSendDraft), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionSendDraft), value); }

        public static bool ApplicationFunctionView3d { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionView3d), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionView3d), value); }

        /// <summary>
        /// LogOut removes RoleId but not Role, so after log out this text keeps its old value while
        /// RoleId reads 0.
        /// </summary>
        public static string Role { get => AppSettings.GetValueOrDefault(nameof(Role), string.Empty); set => AppSettings.AddOrUpdateValue(nameof(Role), value); }

        /// <summary>
        /// Stored as strings, so ids read back as empty when unset, never null.
        /// </summary>
        public static string LastNotificationIdReceived { get => AppSettings.GetValueOrDefault(nameof(LastNotificationIdReceived), SettingsDefault); set => AppSettings.AddOrUpdateValue(nameof(LastNotificationIdReceived), value); }

        /// <summary>
        /// LogOut removes none of the three notification ids, so they keep their values across
        /// sessions.
        /// </summary>
        public static string NotificationIdReceived { get => AppSettings.GetValueOrDefault(nameof(NotificationIdReceived), SettingsDefault); set => AppSettings.AddOrUpdateValue(nameof(NotificationIdReceived), value); }

        public static string LastNotificationIdOpened { get => AppSettings.GetValueOrDefault(nameof(LastNotificationIdOpened), SettingsDefault); set => AppSettings.AddOrUpdateValue(nameof(LastNotificationIdOpened), value); }

        /// <summary>
        /// Saved text of the RER form; LogOut removes all five fields.
        /// </summary>
        public static string REREvaluation { get => AppSettings.GetValueOrDefault(nameof(REREvaluation), SettingsDefault); set => AppSettings.AddOrUpdateValue(nameof(REREvaluation), value); }

        public static string RERObservations { get => AppSettings.GetValueOrDefault(nameof(RERObservations), SettingsDefault); set => AppSettings.AddOrUpdateValue(nameof(RERObservations), value); }

        public static string RERComments { get => AppSettings.GetValueOrDefault(nameof(RERComments), SettingsDefault); set => AppSettings.AddOrUpdateValue(nameof(RERComments), value); }

        public static string RERConclusion { get => AppSettings.GetValueOrDefault(nameof(RERConclusion), SettingsDefault); set => AppSettings.AddOrUpdateValue(nameof(RERConclusion), value); }

        public static string RERRecommendations { get => AppSettings.GetValueOrDefault(nameof(RERRecommendations), SettingsDefault); set => AppSettings.AddOrUpdateValue(nameof(RERRecommendations), value); }

        public static string PushId { get => AppSettings.GetValueOrDefault(nameof(PushId), SettingsDefault); set => AppSettings.AddOrUpdateValue(nameof(PushId), value); }

        /// <summary>
        /// Falls back through SettingsDefaultBoolean to false, and LogOut does not clear it.
        /// </summary>
        public static bool ShowiOSAlert { get => AppSettings.GetValueOrDefault(nameof(ShowiOSAlert), SettingsDefaultBoolean); set => AppSettings.AddOrUpdateValue(nameof(ShowiOSAlert), value); }

        public static bool ActivityNotificationOpened { get => AppSettings.GetValueOrDefault(nameof(ActivityNotificationOpened), SettingsDefaultBoolean); set => AppSettings.AddOrUpdateValue(nameof(ActivityNotificationOpened), value); }

        /// <summary>
        /// Role in DB
        /// </summary>
        public static int RoleId { get => AppSettings.GetValueOrDefault(nameof(RoleId), 0); set => AppSettings.AddOrUpdateValue(nameof(RoleId), value); }

        /// <summary>
        /// Kept across LogOut, so a true written during one session still reads true in the next
        /// until code writes false.
        /// </summary>
        public static bool HubError { get => AppSettings.GetValueOrDefault(nameof(HubError), SettingsDefaultBoolean); set => AppSettings.AddOrUpdateValue(nameof(HubError), value); }

        /// <summary>
        /// Clears the session. Keys not listed here, such as TokenDevice, PushId,
        /// IdentityId, CompanyId and the nominal values, keep their values across users.
        /// </summary>
        public static void LogOut()
        {
            // The check comes first so the stored choice decides whether the saved user name and
            // password survive the log out.
            if (!RememberUserCredentials)
            {
                // Removing the keys rather than writing empty strings makes the getters fall back
                // to their defaults, so both read string.Empty next time.
                AppSettings.Remove(nameof(UsernameCredential));
                AppSettings.Remove(nameof(PasswordCredential));
            }
            // Each Remove deletes one key and the matching getter then returns its default; for
            // example AccessToken reads string.Empty and TokenExpiresIn reads the current time, so
            // the session looks expired at once.
            AppSettings.Remove(nameof(AccessToken));
            AppSettings.Remove(nameof(TokenExpiresIn));
            AppSettings.Remove(nameof(UserFullName));
            AppSettings.Remove(nameof(RefreshToken));
            AppSettings.Remove(nameof(EmployeeName));
            AppSettings.Remove(nameof(EmployeeSurname));
            AppSettings.Remove(nameof(Avatar));
            AppSettings.Remove(nameof(UserId));
            // Removing the key gives the same read as writing false, since false is the getter's
            // default.
            AppSettings.Remove(nameof(IsLoggedIn));
            AppSettings.Remove(nameof(ProjectSelected));
            AppSettings.Remove(nameof(RoleId));
            // ContractId falls back to Guid.Empty and IsCustomer to false, while CompanyId is left
            // as it was.
            AppSettings.Remove(nameof(ContractId));
            AppSettings.Remove(nameof(IsCustomer));
            // The eight ApplicationFunctions switches are removed one at a time here; a switch
            // added to that region is not cleared on log out unless it is also added to this list.
            AppSettings.Remove(nameof(ApplicationFunctionSpidemaxList));
            AppSettings.Remove(nameof(ApplicationFunctionPredictivePlan));
            AppSettings.Remove(nameof(ApplicationFunctionGanttControl));
            AppSettings.Remove(nameof(ApplicationFunctionFlashList));
            AppSettings.Remove(nameof(ApplicationFunctionWhatsHappening));
            AppSettings.Remove(nameof(ApplicationFunctionTracking));
            AppSettings.Remove(nameof(ApplicationFunctionConsolidated));
            AppSettings.Remove(nameof(ApplicationFunctionRepairControl));
            AppSettings.Remove(nameof(SelectedBranchId));
            AppSettings.Remove(nameof(SelectedCompanyId));
            // LoadingPlannedAssetsLight and Synchronizing reset to false here, but
            // SavingEquipmentLocally, HasElementInQueue and IsOnline are not in this list and keep
            // their stored values.
            AppSettings.Remove(nameof(LoadingPlannedAssetsLight));
            AppSettings.Remove(nameof(Synchronizing));
            AppSettings.Remove(nameof(IsOOPPEnable));
            AppSettings.Remove(nameof(IsPPAEnable));
            AppSettings.Remove(nameof(IsSafetyTalksEnable));
            AppSettings.Remove(nameof(IsShiftMenuEnable));
            AppSettings.Remove(nameof(ApplicationFunctionGlobalNotifier));
            AppSettings.Remove(nameof(IsProductionControlEnable));
            // MeasurementUnitId falls back to 0 once its key is gone.
            AppSettings.Remove(nameof(MeasurementUnitId));
            // The five RER form texts are removed, so each reads as an empty string in the next
            // session.
            AppSettings.Remove(nameof(REREvaluation));
            AppSettings.Remove(nameof(RERComments));
            AppSettings.Remove(nameof(RERConclusion));
            AppSettings.Remove(nameof(RERObservations));
            AppSettings.Remove(nameof(RERRecommendations));


            // Permission flags are cleared last, through the same routine that can also be called
            // on its own.
            RemoveFlashes();
        }

        /// <summary>
        /// Clears the send permissions and flash-related function switches; each one then reads
        /// back as false.
        /// </summary>
        public static void RemoveFlashes()
        {
            // Only the four function switches here and the CanSend flags are removed; the
            // ApplicationFunctions region switches are untouched, so this method on its own leaves
            // them as they were.
            AppSettings.Remove(nameof(ApplicationFunctionSendFlashes));
            AppSettings.Remove(nameof(ApplicationFunctionSendNotification));
            AppSettings.Remove(nameof(ApplicationFunctionSendDraft));
            AppSettings.Remove(nameof(ApplicationFunctionView3d));
            // Removes all nine CanSend flags, the same set SetEvaluator sets to true, so calling
            // this after SetEvaluator returns every flag to false.
            AppSettings.Remove(nameof(CanSendSLA));
            AppSettings.Remove(nameof(CanSendRER));
            AppSettings.Remove(nameof(CanSendFRE));
            AppSettings.Remove(nameof(CanSendPRE));
            AppSettings.Remove(nameof(CanSendTR));
            AppSettings.Remove(nameof(CanSendRERA));
            AppSettings.Remove(nameof(CanSendGI));
            AppSettings.Remove(nameof(CanSendCLO));
            AppSettings.Remove(nameof(CanSendFC));
        }

        /// <summary>
        /// id de la compañia selnerex para push notification
        /// </summary>
        public static Guid SelnerexId { get => AppSettings.GetValueOrDefault(nameof(SelnerexId), new Guid("5e5c8028-61f5-405d-ba4a-73715ec40244")); set => AppSettings.AddOrUpdateValue(nameof(SelnerexId), value); }

        /// <summary>
        /// Reads Guid.Empty when unset, unlike SelnerexId, whose getter supplies a fixed Guid as
        /// its fallback.
        /// </summary>
        public static Guid CompanyId { get => AppSettings.GetValueOrDefault(nameof(CompanyId), Guid.Empty); set => AppSettings.AddOrUpdateValue(nameof(CompanyId), value); }

        /// <summary>
        /// Selected contract for was assigned for the user
        /// </summary>
        public static Guid ContractId { get => AppSettings.GetValueOrDefault(nameof(ContractId), Guid.Empty); set => AppSettings.AddOrUpdateValue(nameof(ContractId), value); }

        #region Nominal

        /// <summary>
        /// All nominal values default to 0 and log out does not clear them.
        /// </summary>
        public static double NominalBase { get => AppSettings.GetValueOrDefault(nameof(NominalBase), 0d); set => AppSettings.AddOrUpdateValue(nameof(NominalBase), value); }

        /// <summary>
        /// The four nominal values are stored and read as given; the getters do not compare or
        /// clamp them against one another.
        /// </summary>
        public static double NominalMin { get => AppSettings.GetValueOrDefault(nameof(NominalMin), 0d); set => AppSettings.AddOrUpdateValue(nameof(NominalMin), value); }

        public static double NominalAlert { get => AppSettings.GetValueOrDefault(nameof(NominalAlert), 0d); set => AppSettings.AddOrUpdateValue(nameof(NominalAlert), value); }

        public static double NominalNominal { get => AppSettings.GetValueOrDefault(nameof(NominalNominal), 0d); set => AppSettings.AddOrUpdateValue(nameof(NominalNominal), value); }

        #endregion

        /// <summary>
        /// LogOut does not clear it, so a true written in one session still reads true after log
        /// out until it is written false.
        /// </summary>
        public static bool HasElementInQueue { get => AppSettings.GetValueOrDefault(nameof(HasElementInQueue), SettingsDefaultBoolean); set => AppSettings.AddOrUpdateValue(nameof(HasElementInQueue), value); }

        public static bool IsCustomer { get => AppSettings.GetValueOrDefault(nameof(IsCustomer), false); set => AppSettings.AddOrUpdateValue(nameof(IsCustomer), value); }

        #region ApplicationFunctions
        /// <summary>
        /// Every switch in this region is removed by LogOut and none by RemoveFlashes.
        /// </summary>
        public static bool ApplicationFunctionSpidemaxList { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionSpidemaxList), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionSpidemaxList), value); }

        public static bool ApplicationFunctionPredictivePlan { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionPredictivePlan), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionPredictivePlan), value); }

        public static bool ApplicationFunctionGanttControl { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionGanttControl), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionGanttControl), value); }

        /// <summary>
        /// Not among the keys RemoveFlashes removes; only LogOut clears it.
        /// </summary>
        public static bool ApplicationFunctionFlashList { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionFlashList), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionFlashList), value); }

        public static bool ApplicationFunctionWhatsHappening { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionWhatsHappening), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionWhatsHappening), value); }

        public static bool ApplicationFunctionTracking { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionTracking), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionTracking), value); }

        public static bool ApplicationFunctionConsolidated { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionConsolidated), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionConsolidated), value); }

        public static bool ApplicationFunctionRepairControl { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionRepairControl), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionRepairControl), value); }
        #endregion

        /// <summary>
        /// The only bool here whose default is true, so with no stored value this reads as online;
        /// LogOut does not remove it.
        /// </summary>
        public static bool IsOnline { get => AppSettings.GetValueOrDefault(nameof(IsOnline), true); set => AppSettings.AddOrUpdateValue(nameof(IsOnline), value); }

        public static bool LoadingPlannedAssetsLight { get => AppSettings.GetValueOrDefault(nameof(LoadingPlannedAssetsLight), false); set => AppSettings.AddOrUpdateValue(nameof(LoadingPlannedAssetsLight), value); }

        /// <summary>
        /// Stored like every other setting, so a true written before the process ends reads true
        /// again after a restart until it is written false or LogOut removes it.
        /// </summary>
        public static bool Synchronizing { get => AppSettings.GetValueOrDefault(nameof(Synchronizing), false); set => AppSettings.AddOrUpdateValue(nameof(Synchronizing), value); }

        /// <summary>
        /// LogOut removes this switch and the five after it in this group (IsPPAEnable,
        /// IsSafetyTalksEnable, IsShiftMenuEnable, ApplicationFunctionGlobalNotifier,
        /// IsProductionControlEnable), so each reads false after log out.
        /// </summary>
        public static bool IsOOPPEnable { get => AppSettings.GetValueOrDefault(nameof(IsOOPPEnable), false); set => AppSettings.AddOrUpdateValue(nameof(IsOOPPEnable), value); }

        public static bool IsPPAEnable { get => AppSettings.GetValueOrDefault(nameof(IsPPAEnable), false); set => AppSettings.AddOrUpdateValue(nameof(IsPPAEnable), value); }

        public static bool IsSafetyTalksEnable { get => AppSettings.GetValueOrDefault(nameof(IsSafetyTalksEnable), false); set => AppSettings.AddOrUpdateValue(nameof(IsSafetyTalksEnable), value); }

        public static bool IsShiftMenuEnable { get => AppSettings.GetValueOrDefault(nameof(IsShiftMenuEnable), false); set => AppSettings.AddOrUpdateValue(nameof(IsShiftMenuEnable), value); }

        public static bool ApplicationFunctionGlobalNotifier { get => AppSettings.GetValueOrDefault(nameof(ApplicationFunctionGlobalNotifier), false); set => AppSettings.AddOrUpdateValue(nameof(ApplicationFunctionGlobalNotifier), value); }

        public static bool SavingEquipmentLocally { get => AppSettings.GetValueOrDefault(nameof(SavingEquipmentLocally), false); set => AppSettings.AddOrUpdateValue(nameof(SavingEquipmentLocally), value); }

        public static bool IsProductionControlEnable { get => AppSettings.GetValueOrDefault(nameof(IsProductionControlEnable), false); set => AppSettings.AddOrUpdateValue(nameof(IsProductionControlEnable), value); }

        /// <summary>
        /// FitHeight and FitWidth default to 0 and LogOut does not clear them; a 0 read means no
        /// value has been stored.
        /// </summary>
        public static double FitHeight { get => AppSettings.GetValueOrDefault(nameof(FitHeight), 0d); set => AppSettings.AddOrUpdateValue(nameof(FitHeight), value); }

        public static double FitWidth { get => AppSettings.GetValueOrDefault(nameof(FitWidth), 0d); set => AppSettings.AddOrUpdateValue(nameof(FitWidth), value); }

        /// <summary>
        /// Plain static fields, not settings: they reset to these values on each process start and
        /// are never persisted.
        /// </summary>
        public static int CompressionQuality = 20;

        /// <summary>
        /// 0 is both the default and the value after LogOut removes the key, so a stored 0 cannot
        /// be told apart from no choice.
        /// </summary>
        public static int MeasurementUnitId { get => AppSettings.GetValueOrDefault(nameof(MeasurementUnitId), 0); set => AppSettings.AddOrUpdateValue(nameof(MeasurementUnitId), value); }

        /// <summary>
        /// Grants every CanSend permission at once; the function switches are not touched.
        /// </summary>
        public static void SetEvaluator()
        {
            // Each flag goes through its setter, so every one is written to the store at once;
            // ApplicationFunctionSendFlashes and the other function switches are not set, and
            // RemoveFlashes or LogOut sets the flags back to false.
            var boolValue = true;
            CanSendTR = boolValue;
            CanSendSLA = boolValue;
            CanSendRERA = boolValue;
            CanSendRER = boolValue;
            CanSendPRE = boolValue;
            CanSendFRE = boolValue;
            CanSendFC = boolValue;
            CanSendCLO = boolValue;
            CanSendGI = boolValue;
        }
    }
}

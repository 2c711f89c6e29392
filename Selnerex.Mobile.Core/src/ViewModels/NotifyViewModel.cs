using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Newtonsoft.Json;
using Selnerex.Mobile.Core.ViewModels.Base;
using Xamarin.Essentials;
using Exception = System.Exception;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class NotifyViewModel : BaseViewModel
    {
        private Status _selectedStatus;
        private string _observations;
        private bool _plannedStartDateIsVisible;
        private int? _progress;
        private File _file;
        private Activity _activity;
        private bool _showAttachmentButtons;
        private byte[] _bytesImage;
        private bool _hasImage;
        private bool _loadingStatuses;
        private bool _checkProgress;
        private bool _checkProgressIsVisible;
        private bool _progressIsVisible;
        private bool _sendingNotification = false;
        private ActivityType _selectedScope;
        private ObservableCollection<ServiceLevelAgreementType> _sLATypes;
        private ServiceLevelAgreementType _selectedSLA;
        private bool _isFlashOptionVisible;
        private bool _isSLATypeVisible;
        private bool _isGIVisible;
        private string _flashComments;

        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand RemovePhotoAttachmentCommand { get; set; }
        public ICommand SendCommand { get; set; }
        public ICommand OpenSLAModalCommand { get; set; }

        public ICommand OpenGICommand { get; set; }

        public ICommand OpenReportsCommand { get; set; }

        public NotifyViewModel()
        {
            AttachmentTappedCommand = new RelayCommand(OnAttachmentTapped);
            CameraTappedCommand = new RelayCommand(async () => await OnCameraTapped());
            GalleryTappedCommand = new RelayCommand(async () => await OnGalleryTapped());
            RemovePhotoAttachmentCommand = new RelayCommand(RemovePhotoAttachment);
            SendCommand = new RelayCommand(async () => await SendNotification());
            OpenSLAModalCommand = new RelayCommand(OpenSlaModal);
            // GI and SLA are alternative panels: opening either hides the flash option chooser and
            // relabels the page, and SendFlash later picks the branch from IsSLATypeVisible first,
            // then IsGIVisible.
            OpenGICommand = new RelayCommand(OpenGiOptions);
            // The reports already sent on this activity, on its planned asset's page.
            OpenReportsCommand = new RelayCommand(async () => await ViewModelLocator.Resolve<PlannedAssetViewModel>().Open(Activity));
            // The empty collection gives bindings a list to show at once; LoadSlaTypes replaces it
            // once the types arrive.
            SLATypes = new ObservableCollection<ServiceLevelAgreementType>();
            IsFlashOptionVisible = true;
            // Fire-and-forget on the thread pool, so the constructor returns before the SLA types
            // are loaded and any exception from the load is not seen here.
            Task.Run(LoadSlaTypes);
        }

        /// <summary>
        /// A null result from the service leaves SLATypes as it was, the empty collection from the
        /// constructor on first load.
        /// </summary>
        private async Task LoadSlaTypes()
        {
            var slaTypes = await SLAService.GetTypes();
            if (slaTypes == null) return;

            SLATypes = new ObservableCollection<ServiceLevelAgreementType>(slaTypes);
        }

        /// <summary>
        /// Entry point for showing an activity. It clears the previous activity's progress, file
        /// and status, derives permissions and visibility, loads statuses and only then selects the
        /// activity's current status, because GetSelectedStatus looks it up in Statuses. Being
        /// async void, callers cannot await it or catch its exceptions.
        /// </summary>
        public async void SetActivity(Activity activity)
        {
            Progress = 0;
            File = null;
            SelectedStatus = null;
            CheckProgressIsVisible = false;
            ProgressIsVisible = false;
            Activity = activity;
            // When the global notifier setting is off, only a user whose CompanyId equals the
            // activity's ServiceProviderId can notify; an activity without a provider gives false.
            // With the setting on, every user can notify.
            UserCanNotify = !Settings.ApplicationFunctionGlobalNotifier ? activity.ServiceProviderId != null && activity.ServiceProviderId == Settings.CompanyId : true;
            // The planned start date is shown until the activity has a real start time.
            PlannedStartDateIsVisible = Activity == null || !Activity.RealStartDateTime.HasValue;
            SetActivityValues();
            await GetStatuses();
            GetSelectedStatus(Activity);
        }

        /// <summary>
        /// Chooses the progress control from ProgressType: type 1 shows the numeric progress, any
        /// other type shows a done/not-done check. For example an activity at 37.6 becomes 38 here
        /// and 40 after the Progress setter rounds to a multiple of 5; with a check instead,
        /// CheckProgress is then ticked because 40 is above 0.
        /// </summary>
        private void SetActivityValues()
        {
            SelectedStatus = null;
            CheckProgressIsVisible = false;
            ProgressIsVisible = false;
            Progress = Convert.ToInt32(Math.Round(Activity.Progress));
            if (Activity.ProgressType == 1)
            {
                ProgressIsVisible = true;
            }
            else
            {
                CheckProgressIsVisible = true;
                CheckProgress = Progress > 0;

            }
        }

        /// <summary>
        /// An activity without a StatusId keeps SelectedStatus as SetActivity cleared it; a
        /// StatusId not found in Statuses, or Statuses still null, also leaves it null.
        /// </summary>
        private void GetSelectedStatus(Activity selectedActivity)
        {
            if (!selectedActivity.StatusId.HasValue) return;
            var status = Statuses?.FirstOrDefault(s => s.StatusId == selectedActivity.StatusId.Value);
            SelectedStatus = status;
            // Raised again explicitly, so bindings are told even when Set reports no change.
            OnPropertyChanged("SelectedStatus");
        }

        private void OpenGiOptions()
        {
            IsFlashOptionVisible = false;
            IsGIVisible = true;
            NotificationLabel = "GI";
        }

        /// <summary>
        /// While the attachment buttons are shown the form is left untouched, so this clears
        /// nothing until they are hidden again. Otherwise it returns the page to its starting
        /// state: flash option visible, no SLA or GI panel, default label, and no comments,
        /// observations or photo.
        /// </summary>
        public void ResetData()
        {
            if (ShowAttachmentButtons) return;
            SelectedSLA = null;
            SelectedScope = null;
            IsFlashOptionVisible = true;
            IsSLATypeVisible = false;
            NotificationLabel = ResourceContainerService.GetString("Notification");
            IsGIVisible = false;
            FlashComments = string.Empty;
            Observations = string.Empty;
            File = null;
            HasImage = false;
            BytesImage = null;
        }

        private void OpenSlaModal()
        {
            IsSLATypeVisible = true;
            IsFlashOptionVisible = false;
            NotificationLabel = "SLA";
        }

        /// <summary>
        /// Sends the notification and any SLA or GI alert for the current Activity. Order:
        /// permission check, required status and activity, location, progress, server call, alert,
        /// then either an online follow-up or a local save, and finally leaving the page. The
        /// finally block resets SendingNotification and ButtonIsEnabled on every exit, including
        /// the early validation returns.
        /// </summary>
        private async Task SendNotification()
        {
            try
            {
                if (!Settings.ApplicationFunctionSendNotification)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
                    return;
                }

                SendingNotification = true;
                ButtonIsEnabled = false;
                Location location = null;

                // Status is checked before Activity; either missing ends the send with a message
                // and no server call.
                if (SelectedStatus == null)
                {
                    SetErrorMessage(ResourceContainerService.GetString("MustSelectState"));
                    return;
                }

                if (Activity == null)
                {
                    SetErrorMessage(ResourceContainerService.GetString("ActivityNotSelected"));
                    return;
                }

                // Without location permission the notification is sent without coordinates.
                bool gpsEnabled = await LocationService.CheckAndGetLocationPermissions();

                if (gpsEnabled)
                    location = await LocationService.GetLocation();

                // A failed position read only shows the error; the send still goes on without
                // coordinates.
                if (gpsEnabled && location == null)
                {
                    SetErrorMessage(ResourceContainerService.GetString("GPSError"));
                }

                // Check-style progress is sent as all or nothing: ticked gives 100, unticked gives
                // 0.
                if (CheckProgressIsVisible)
                    Progress = CheckProgress ? 100 : 0;

                if (!Progress.HasValue)
                {
                    Progress = 0;
                }

                // SyncId is a fresh Guid on each send.
                var notification = new Notification()
                {
                    UserId = Settings.UserId,
                    Progress = Progress.Value,
                    ActivityId = Activity.ActivityId,
                    ProjectId = Activity.ProjectId,
                    SyncId = Guid.NewGuid(),
                    Observations = Observations,
                    StatusId = SelectedStatus.StatusId
                };

                if (location != null &&
                    (location.Latitude != null && location.Longitude != null))
                {
                    notification.Latitude = location.Latitude;
                    notification.Longitude = location.Longitude;
                }

                // A null result is treated as a failed send and handled by the offline branch
                // below.
                var notificationResult = await NotificationService.Notify(notification);

                // Set after the server call so a copy saved locally has an id its file can point
                // to through NotificationSqlId.
                notification.NotificationSqlId = Guid.NewGuid();
                notification.HasFile = File != null;

                #region Notification Attachment/Activity Progress/

                // The SLA or GI alert is always attempted, whether or not the notification itself
                // was accepted, and its failure does not stop the notification's handling below.
                try
                {
                    await Task.Run(SendFlash);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                #endregion

                // Online branch: the activity's progress is updated in memory, the activity list
                // is told to reload, and the photo is sent as the notification's file. Offline
                // branch: the notification and its file are saved locally. Both branches then
                // start the resend queue if it is not already running.
                if (notificationResult != null)
                {
                    Activity.Progress = notification.Progress.Value;
                    // Not awaited; it reports back about two seconds later, while this method
                    // carries on.
                    GetPlannedAssetToRecalculateProgress();
                    // Not awaited either, so the page may be popped before the file upload
                    // finishes.
                    SaveNotificationFile(notificationResult.NotificationId, notification);
                    TaskToResendQueue();
                }
                else
                {
                    SaveNotificationLocally(notification);
                    SaveFileLocally(File, notification);
                    TaskToResendQueue();
                }

                // The page is left whether the notification went online or was only stored
                // locally.
                await NavigationService.PopAsync();
                location = null;
                notification = null;
                notificationResult = null;
            }
            catch (UnauthorizedAccessException)
            {
                SendingNotification = false;
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string>()
                {
                    {"SendNotification: ", Settings.UserFullName},
                    {"Datetime: ", DateTime.Now.ToString()}
                });
                SendingNotification = false;
            }
            finally
            {
                SendingNotification = false;
                ButtonIsEnabled = true;
            }
        }

        /// <summary>
        /// Builds and sends one alert tied to the activity's planned asset, or nothing when neither
        /// the SLA panel with a chosen SLA nor the GI panel is showing. Runs on the thread pool
        /// through Task.Run from SendNotification.
        /// </summary>
        private async Task SendFlash()
        {

            var plannedAssetId = Activity.PlannedAssetId;
            // Without a planned asset no alert is made, though the notification itself is still
            // sent.
            if (plannedAssetId == null)
            {
                Toast.ShowToast(ResourceContainerService.GetString("InformationWasMissingFromTheEquipment"));
                return;
            }

            // The SLA panel alone is not enough; an SLA must also be chosen, otherwise this branch
            // is skipped and the GI branch is checked next.
            if (IsSLATypeVisible && SelectedSLA != null)
            {
                var flash = new Flash()
                {
                    SyncId = Guid.NewGuid(),
                    PlannedAssetId = plannedAssetId.Value,
                    Observations = FlashComments,
                    FlashTypeId = 2,
                    Title = SelectedSLA.Name,
                    FlashId = Guid.NewGuid(),
                    ServiceLevelAgreementId = SelectedSLA.ServiceLevelAgreementTypeId,
                    ActivityId = Activity.ActivityId
                };

                // For SLA the alert and its photo are stored locally before the post, whatever the
                // post then returns.
                await SaveFlashLocally(flash, true);

                var sla = await FlashService.PostSla(flash);

                // The photo is posted against the server's FlashId only when the post returns a
                // result.
                if (sla != null)
                    await PostFile(sla.FlashId);
            }
            else if (IsGIVisible)
            {
                //GI works as SLA except the service level agreement type is have as GI.  
                var flash = new Flash()
                {
                    SyncId = Guid.NewGuid(),
                    PlannedAssetId = plannedAssetId.Value,
                    Observations = FlashComments,
                    FlashTypeId = 9,//GI
                    Title = ResourceContainerService.GetString("GeneralInformation"),
                    FlashId = Guid.NewGuid(),
                    ActivityId = Activity.ActivityId

                };

                // For GI the post comes first and the local save after it, the reverse of the SLA
                // branch; the local save still happens when the post returns null.
                var gi = await FlashService.PostGi(flash);

                await SaveFlashLocally(flash, true);

                if (gi != null)
                    await PostFile(gi.FlashId);
            }
        }

        /// <summary>
        /// Gives the alert a new local id and marks whether a photo is attached before storing it.
        /// Both callers pass true, so the photo, if any, is stored as well and linked through
        /// FlashSqlId.
        /// </summary>
        private async Task SaveFlashLocally(Flash flash, bool fileError)
        {
            flash.FlashSqlId = Guid.NewGuid();
            flash.HasFile = File != null;
            FlashSqlService.SaveFlash(flash);

            if (fileError)
            {
                await SaveFileLocally(flash.FlashSqlId);
            }
        }

        /// <summary>
        /// Each call gives the shared File a new FileSqlId, so the value on the object is whichever
        /// save ran last.
        /// </summary>
        private async Task SaveFileLocally(Guid flashSqlId)
        {
            if (File == null) return;

            File.FileSqlId = Guid.NewGuid();
            File.FlashSqlId = flashSqlId;
            await FileSqlService.SaveFile(File);
        }

        private void SaveNotificationLocally(Notification notification)
        {
            NotificationSqlService.SaveNotification(notification);
        }

        /// <summary>
        /// The null check is on the argument but the ids are written to the File property; at the
        /// two call sites the argument is File itself, so they are the same object. The result of
        /// SaveFile is not awaited here.
        /// </summary>
        private void SaveFileLocally(File file, Notification notification)
        {
            if (file == null) return;
            File.FileSqlId = Guid.NewGuid();
            File.NotificationSqlId = notification.NotificationSqlId;
            FileSqlService.SaveFile(file);
        }

        /// <summary>
        /// Starts the resend queue only when it is not already running, so a send never starts a
        /// second run.
        /// </summary>
        private void TaskToResendQueue()
        {
            if (!Data.Resend.ResendIsRunning)
            {
                Data.Resend.Current.TaskToResendQueue();
            }
        }

        /// <summary>
        /// Async void, so SendNotification does not wait for it and its exceptions are handled
        /// here. After two seconds it sends ReloadActivitiesInTab with the activity, whose Progress
        /// was updated just before the call.
        /// </summary>
        private async void GetPlannedAssetToRecalculateProgress()
        {
            try
            {
                if (Activity == null) return;

                await Task.Delay(2000);

                MessengerService.Send<NotifyViewModel, Activity>(this, "ReloadActivitiesInTab",
                    Activity);
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string>()
                {
                    {"GetPlannedAssetToRecalculateProgress: ", Settings.UserFullName},
                    {"Datetime: ", DateTime.Now.ToString()}
                });
            }
        }

        /// <summary>
        /// LoadingStatuses is true for the whole call and cleared in finally, including after a
        /// null result, which leaves the previous Statuses in place.
        /// </summary>
        private async Task GetStatuses()
        {
            try
            {
                LoadingStatuses = true;
                // continueOnCapturedContext true resumes on the caller's context, so the new
                // collection is created there.
                var statuses = await StatusService.GetStatuses().ConfigureAwait(continueOnCapturedContext: true);
                if (statuses == null) return;
                Statuses = new ObservableCollection<Status>(statuses);
                OnPropertyChanged("Statuses");
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string>()
                {
                    {"GetStatuses: ", Settings.UserFullName},
                    {"Datetime: ", DateTime.Now.ToString()}
                });
            }
            finally
            {
                LoadingStatuses = false;
            }
        }

        public ObservableCollection<Status> Statuses { get; set; }

        public Status SelectedStatus
        {
            get => _selectedStatus;
            set => Set(ref _selectedStatus, value);
        }

        public string Observations
        {
            get => _observations;
            set => Set(ref _observations, value);

        }
        public bool PlannedStartDateIsVisible
        {
            get => _plannedStartDateIsVisible;
            set => Set(ref _plannedStartDateIsVisible, value);

        }

        /// <summary>
        /// Any value set is rounded to the nearest multiple of 5, and change is raised on every
        /// assignment. For example 42 gives 42/5 = 8.4, rounded to 8, so 40; 43 gives 8.6, rounded
        /// to 9, so 45. Whole numbers never fall exactly halfway, so the rounding mode does not
        /// matter here; null is stored as null.
        /// </summary>
        public int? Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                if (_progress != null)
                {
                    var multiple = 5;
                    double x = Math.Round((double)_progress.Value / multiple) * multiple;
                    _progress = (int)x;
                }

                OnPropertyChanged("Progress");
            }
        }

        /// <summary>
        /// Represents the selected file.
        /// </summary>
        public File File
        {
            get => _file;
            // Also raises IsImage, which is computed from File and has no setter of its own.
            set => Set(ref _file, value, () => OnPropertyChanged(nameof(IsImage)));
        }

        /// <summary>
        /// Whether the selected file is a photo, so its preview is shown.
        /// </summary>
        public bool IsImage => File?.IsImage == true;

        public Activity Activity
        {
            get => _activity;
            set => Set(ref _activity, value);
        }

        /// <summary>
        /// Flag to indicate wether the attachment buttons should be shown.
        /// </summary>
        public bool ShowAttachmentButtons
        {
            get => _showAttachmentButtons;
            set => Set(ref _showAttachmentButtons, value);
        }

        /// <summary>
        /// If the user took a photo or selected an existing one, the byte[] will be saved here.
        /// </summary>
        public byte[] BytesImage
        {
            get => _bytesImage;
            set => Set(ref _bytesImage, value);
        }

        /// <summary>
        /// Indicates if <see cref="BytesImage"/> has bytes in it.
        /// </summary>
        public bool HasImage
        {
            get => _hasImage;
            set => Set(ref _hasImage, value);
        }

        public bool LoadingStatuses
        {
            get => _loadingStatuses;
            set => Set(ref _loadingStatuses, value);
        }

        public bool CheckProgress
        {
            get => _checkProgress;
            set => Set(ref _checkProgress, value);
        }

        public bool CheckProgressIsVisible
        {
            get => _checkProgressIsVisible;
            set => Set(ref _checkProgressIsVisible, value);
        }

        public bool ProgressIsVisible
        {
            get => _progressIsVisible;
            set => Set(ref _progressIsVisible, value);
        }

        public bool SendingNotification
        {
            get => _sendingNotification;
            set => Set(ref _sendingNotification, value);
        }

        private bool _buttonIsEnabled = true;
        public bool ButtonIsEnabled
        {
            get => _buttonIsEnabled;
            set => Set(ref _buttonIsEnabled, value);
        }
        /// <summary>
        /// Toggles the attachment buttons; while they are shown ResetData keeps the form as it is.
        /// </summary>
        public void OnAttachmentTapped()
        {
            ShowAttachmentButtons = !ShowAttachmentButtons;
        }

        /// <summary>
        /// It will take a new photo and save its bytes in <see cref="BytesImage"/>.
        /// </summary>
        public async Task OnCameraTapped()
        {
            try
            {
                var bytesImage = await CrossMediaService.TakePhotoAsync("images", 80, compressionQuality: Settings.CompressionQuality);
                if (bytesImage == null) return;
                BytesImage = bytesImage;
                // The same bytes become the File that is later sent with the alert and the
                // notification; HasImage follows the File's own IsImage.
                File = ProcessFile(BytesImage, detail: "NotificationFile", entity: EntityEnum.Notify.ToString());
                HasImage = File.IsImage;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// It will select a photo from gallery and save its bytes in <see cref="BytesImage"/>.
        /// </summary>

        public async Task OnGalleryTapped()
        {
            try
            {
                var bytesImage = await CrossMediaService.PickPhotoAsync(80, compressionQuality: Settings.CompressionQuality);
                if (bytesImage == null) return;
                BytesImage = bytesImage;
                // As with the camera, a new pick replaces the earlier photo and a null result
                // keeps it.
                File = ProcessFile(BytesImage, detail: "NotificationFile", entity: EntityEnum.Notify.ToString());
                HasImage = File.IsImage;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Nothing happens without a file or when the user declines the confirmation, which names
        /// the file. Confirming clears the bytes, the File and HasImage together.
        /// </summary>
        private async void RemovePhotoAttachment()
        {
            if (File == null) return;
            var deleteAttachment = await Toast.ShowConfirmDialog(ResourceContainerService.GetString("DeleteFile"), ResourceContainerService.GetString("AreYouSureToDelete_") + ": " + File.Name);
            if (!deleteAttachment) return;
            BytesImage = null;
            File = null;
            HasImage = false;
        }

        /// <summary>
        /// Attaches the photo to the alert with the given id and sends it. An empty id or no photo
        /// returns true without sending; otherwise the result is true when the server returns null
        /// or an exception is thrown, and false on success. SendFlash ignores the result.
        /// </summary>
        private async Task<bool> PostFile(Guid flashId)
        {
            try
            {
                if (flashId == Guid.Empty || File == null) return true;
                File.EntityId = flashId;
                // The same File object may first be tied to a flash here and later to the
                // notification in SaveNotificationFile, which sets EntityId and Entity back.
                File.Entity = EntityEnum.Flash.ToString();
                var response = await FileService.SendFile(File);
                if (response == null)
                {
                    Console.WriteLine("Error at save collection files");
                }
                return response == null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, new Dictionary<string, string>()
                {
                    {"PostFiles, User: ", Settings.UserFullName},
                    {"Datetime: ", DateTime.Now.ToString()}
                });
                return true;
            }
        }

        /// <summary>
        /// Async void, started from SendNotification's online branch without waiting. Points the
        /// photo at the notification's server id and sends it; when the server returns null the
        /// photo is stored locally under the notification's NotificationSqlId instead.
        /// </summary>
        private async void SaveNotificationFile(Guid notificationId, Notification notification)
        {
            try
            {
                // The photo is the notification's file again, even when PostFile has just sent it
                // as the flash's.
                if (File == null) return;
                File.EntityId = notificationId;
                File.Entity = EntityEnum.Notify.ToString();
                var response = await FileService.SendFile(File);

                if (response == null)
                {
                    Console.WriteLine("Problem at post file");
                    SaveFileLocally(File, notification);
                }
            }
            catch (UnauthorizedAccessException)
            {
                SendingNotification = false;
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string>()
                {
                    {"SaveNotificationFile: ", Settings.UserFullName},
                    {"Datetime: ", DateTime.Now.ToString()}
                });
                SendingNotification = false;
            }
        }
        /// <summary>
        /// These setters raise change notification on every assignment, without comparing old and
        /// new values as Set is given the chance to.
        /// </summary>
        public ActivityType SelectedScope
        {
            get => _selectedScope;
            set
            {
                _selectedScope = value;
                OnPropertyChanged("SelectedScope");
            }
        }

        public ObservableCollection<ServiceLevelAgreementType> SLATypes
        {
            get => _sLATypes;
            set
            {
                _sLATypes = value;
                OnPropertyChanged("SLATypes");
            }
        }

        public ServiceLevelAgreementType SelectedSLA
        {
            get => _selectedSLA;
            set
            {
                _selectedSLA = value;
                OnPropertyChanged("SelectedSLA");
            }
        }

        public bool IsFlashOptionVisible
        {
            get => _isFlashOptionVisible;
            set
            {
                _isFlashOptionVisible = value;
                OnPropertyChanged("IsFlashOptionVisible");
            }
        }

        public bool IsSLATypeVisible
        {
            get => _isSLATypeVisible;
            set
            {
                _isSLATypeVisible = value;
                OnPropertyChanged("IsSLATypeVisible");
            }
        }

        public bool IsGIVisible
        {
            get => _isGIVisible;
            set
            {
                _isGIVisible = value;
                OnPropertyChanged("IsGIVisible");
            }
        }

        /// <summary>
        /// Starts with the localized default; OpenSlaModal and OpenGiOptions replace it with SLA or
        /// GI, and ResetData restores it.
        /// </summary>
        private string _notificationLabel = ResourceContainerService.GetString("Notification");
        public string NotificationLabel
        {
            get => _notificationLabel;
            set
            {
                _notificationLabel = value;
                OnPropertyChanged("NotificationLabel");
            }
        }

        /// <summary>
        /// Sent as the alert's Observations, separate from the notification's own Observations.
        /// </summary>
        public string FlashComments
        {
            get => _flashComments;
            set
            {
                _flashComments = value;
                OnPropertyChanged("FlashComments");
            }
        }

        private bool _userCanNotify;
        /// <summary>
        /// If user assigned to activity cannot notify. To future cases.
        /// </summary>
        public bool UserCanNotify
        {
            get => _userCanNotify;
            set => Set(ref _userCanNotify, value);
        }

        #region Settings

        /// <summary>
        /// Read from Settings on every get, with no change notification, so bindings see a new
        /// value only when they read again.
        /// </summary>
        public bool CanSendSla => Settings.CanSendSLA;

        public bool CanSendGi => Settings.CanSendGI;
        #endregion
    }
}

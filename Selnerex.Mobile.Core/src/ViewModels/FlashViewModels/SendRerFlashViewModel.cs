/*
 * Drives the screen where a user writes and sends an RER flash report on a chosen part. The report
 * has five text sections, edited one at a time through a tab bar, plus an inspection method, a
 * priority, a progress value and photo attachments. Section texts live in Settings, so a draft
 * survives leaving the page. Photos reach Files through a messenger round trip to the caption
 * page, and the part arrives via "SelectPlannedPart", which also loads that part's last progress.
 * SendRer validates, posts the flash and its files together, stores them locally for resending on
 * failure, pops the page and clears the draft.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Essentials;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;


namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    /// <summary>
    /// Holds its state in bindable properties and in Settings, and exchanges data with the part
    /// list and caption pages only through MessengerService keys.
    /// </summary>
    public class SendRerFlashViewModel : BaseViewModel
    {
        #region Bindable Commands
        /// <summary>
        /// Each is raised with a null sender and empty args whenever its tab is selected, including
        /// Evaluation once from the constructor; the last one is spelled with "CEvent" and must be
        /// subscribed to by that name.
        /// </summary>
        public event EventHandler EvaluationsTappedEvent, ObservationsTappedEvent, CommentsTappedEvent, ConclusionsTappedEvent, RecommendationsTappedCEvent;
        public ICommand GoBackCommand { get; set; }
        public ICommand EvaluationsTappedCommand { get; set; }
        public ICommand ObservationsTappedCommand { get; set; }
        public ICommand CommentsTappedCommand { get; set; }
        public ICommand ConclusionsTappedCommand { get; set; }
        public ICommand RecommendationsTappedCommand { get; set; }
        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand ViewImageCommand { get; set; }
        public ICommand RemovePhotoAttachmentCommand { get; set; }
        public ICommand SendRerCommand { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Reads Settings on every get, so it follows the current setting instead of a value
        /// captured at construction.
        /// </summary>
        public string FlashRer => Settings.RerColor;
        /// <summary>
        /// The selected tab gets this green background and the others white.
        /// </summary>
        private string _selectedColorTabBar = "#339966";
        private string _unselectedColorTabBar = "#FFFFFF";

        /// <summary>
        /// Width values passed through FormsHelper.ConvertIntToGridLength: 3 for the open tab and 1
        /// for each closed tab.
        /// </summary>
        private int _selectedColumnTabBar = 3;
        private int _unselectedColumnTabBar = 1;
        /// <summary>
        /// Text colors: white on the selected tab, black on the others.
        /// </summary>
        private string _selectedTextColotTabBar = "#FFFFFF";
        private string _unselectedTextColotTabBar = "#000000";
        
        /// <summary>
        /// Turned off once a send starts and always turned back on in SendRer's finally block,
        /// whether the send succeeded, failed or threw.
        /// </summary>
        private bool _buttonIsEnabled = true;
        public bool ButtonIsEnabled
        {
            get => _buttonIsEnabled;
            set => Set(ref _buttonIsEnabled, value);
        }

        /// <summary>
        /// True only from the start of posting until the finally block; that block uses it to tell
        /// an attempted send, which clears the draft, from an early return, which keeps it.
        /// </summary>
        private bool _sendingFlash;
        public bool SendingFlash
        {
            get => _sendingFlash;
            set => Set(ref _sendingFlash, value);
        }
        /// <summary>
        /// Tab labels: the open tab shows its full localized name, and SetTextTabBar gives every
        /// other tab a single letter.
        /// </summary>
        private string _evaluationText;
        public string EvaluationText
        {
            get => _evaluationText;
            set => Set(ref _evaluationText, value);
        }

        private string _observationText;
        public string ObservationText
        {
            get => _observationText;
            set => Set(ref _observationText, value);
        }

        private string _commentText;
        public string CommentText
        {
            get => _commentText;
            set => Set(ref _commentText, value);
        }

        private string _conclusionText;
        public string ConclusionText
        {
            get => _conclusionText;
            set => Set(ref _conclusionText, value);
        }

        private string _recommendationText;
        public string RecommendationText
        {
            get => _recommendationText;
            set => Set(ref _recommendationText, value);
        }

        /// <summary>
        /// Set by the tab handlers to either the selected or the unselected text color string.
        /// </summary>
        private string _evaluationTextColor;
        public string EvaluationTextColor
        {
            get => _evaluationTextColor;
            set => Set(ref _evaluationTextColor, value);
        }

        private string _observationTextColor;
        public string ObservationTextColor
        {
            get => _observationTextColor;
            set => Set(ref _observationTextColor, value);
        }

        private string _commentTextColor;
        public string CommentTextColor
        {
            get => _commentTextColor;
            set => Set(ref _commentTextColor, value);
        }

        private string _conclusionTextColor;
        public string ConclusionTextColor
        {
            get => _conclusionTextColor;
            set => Set(ref _conclusionTextColor, value);
        }

        private string _recommendationTextColor;
        public string RecommendationTextColor
        {
            get => _recommendationTextColor;
            set => Set(ref _recommendationTextColor, value);
        }

        /// <summary>
        /// Tab backgrounds, switched between the two hex strings above by the tab handlers.
        /// </summary>
        private string _evaluationColor;
        public string EvaluationColor
        {
            get => _evaluationColor;
            set => Set(ref _evaluationColor, value);
        }

        private string _observationColor;
        public string ObservationColor
        {
            get => _observationColor;
            set => Set(ref _observationColor, value);
        }

        private string _commentColor;
        public string CommentColor
        {
            get => _commentColor;
            set => Set(ref _commentColor, value);
        }

        private string _conclusionColor;
        public string ConclusionColor
        {
            get => _conclusionColor;
            set => Set(ref _conclusionColor, value);
        }

        private string _recommendationColor;
        public string RecommendationColor
        {
            get => _recommendationColor;
            set => Set(ref _recommendationColor, value);
        }

        /// <summary>
        /// Typed as object because each holds whatever FormsHelper.ConvertIntToGridLength returns
        /// for width value 3 or 1.
        /// </summary>
        private object _evaluationColumn;
        public object EvaluationColumn
        {
            get => _evaluationColumn;
            set => Set(ref _evaluationColumn, value);
        }

        private object _observationColumn;
        public object ObservationColumn
        {
            get => _observationColumn;
            set => Set(ref _observationColumn, value);
        }

        private object _commentColumn;
        public object CommentColumn
        {
            get => _commentColumn;
            set => Set(ref _commentColumn, value);
        }

        private object _conclusionColumn;
        public object ConclusionColumn
        {
            get => _conclusionColumn;
            set => Set(ref _conclusionColumn, value);
        }

        private object _recommendationColumn;
        public object RecommendationColumn
        {
            get => _recommendationColumn;
            set => Set(ref _recommendationColumn, value);
        }

        /// <summary>
        /// The five section texts pass straight through to Settings. Typing saves the draft at
        /// once, and a new instance of this view model starts with the last unsent text until
        /// ClearRERInputs empties it.
        /// </summary>
        public string DescriptionEvaluation
        {
            get => Settings.REREvaluation;
            set => Settings.REREvaluation = value;
        }
        public string DescriptionObservation
        {
            get => Settings.RERObservations;
            set => Settings.RERObservations = value;
        }
        public string DescriptionComment
        {
            get => Settings.RERComments;
            set => Settings.RERComments = value;
        }
        public string DescriptionConclusion
        {
            get => Settings.RERConclusion;
            set => Settings.RERConclusion = value;
        }
        public string DescriptionRecommendation
        {
            get => Settings.RERRecommendations;
            set => Settings.RERRecommendations = value;
        }

        /// <summary>
        /// After any tab handler runs, exactly one of these five is true, because each handler
        /// hides all of them before showing its own.
        /// </summary>
        private bool _descriptionEvaluationIsVisible;
        public bool DescriptionEvaluationIsVisible
        {
            get => _descriptionEvaluationIsVisible;
            set => Set(ref _descriptionEvaluationIsVisible, value);
        }

        private bool _descriptionObservationIsVisible;
        public bool DescriptionObservationIsVisible
        {
            get => _descriptionObservationIsVisible;
            set => Set(ref _descriptionObservationIsVisible, value);
        }

        private bool _descriptionCommentIsVisible;
        public bool DescriptionCommentIsVisible
        {
            get => _descriptionCommentIsVisible;
            set => Set(ref _descriptionCommentIsVisible, value);
        }

        private bool _descriptionConclusionIsVisible;
        public bool DescriptionConclusionIsVisible
        {
            get => _descriptionConclusionIsVisible;
            set => Set(ref _descriptionConclusionIsVisible, value);
        }

        private bool _descriptionRecommendationIsVisible;
        public bool DescriptionRecommendationIsVisible
        {
            get => _descriptionRecommendationIsVisible;
            set => Set(ref _descriptionRecommendationIsVisible, value);
        }

        /// <summary>
        /// Nothing in this class assigns it; SendRer copies it into the Flash as bound.
        /// </summary>
        private string _title;
        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        /// <summary>
        /// Starts as the empty collection from the constructor. GetInspectionMethods replaces it
        /// when the service answers; a null answer or an exception leaves it empty.
        /// </summary>
        private ObservableCollection<InspectionMethod> _inspectionMethods;
        public ObservableCollection<InspectionMethod> InspectionMethods
        {
            get => _inspectionMethods;
            set => Set(ref _inspectionMethods, value);
        }

        /// <summary>
        /// Holds priorities despite the name; SendRer sends the selected item's PriorityId.
        /// </summary>
        private ObservableCollection<Priority> _activities;
        public ObservableCollection<Priority> Activities
        {
            get => _activities;
            set => Set(ref _activities, value);
        }

        /// <summary>
        /// Must be set before SendRer builds a Flash; when it is missing a dialog explains why the
        /// send stopped.
        /// </summary>
        private InspectionMethod _selectedInspectionMethod;
        public InspectionMethod SelectedInspectionMethod
        {
            get => _selectedInspectionMethod;
            set => Set(ref _selectedInspectionMethod, value);
        }

        /// <summary>
        /// Likewise required by SendRer, with its own dialog when missing.
        /// </summary>
        private Priority _selectedActivity;
        public Priority SelectedActivity
        {
            get => _selectedActivity;
            set => Set(ref _selectedActivity, value);
        }

        /// <summary>
        /// Always stored as a multiple of 5. The setter divides by 5.0, rounds and multiplies back:
        /// 42 gives 8.4, then 8, then 40; 43 gives 8.6, then 9, then 45. An integer never lands on
        /// a .5 midpoint, so the rounding mode has no effect. Null stays null until SendRer turns
        /// it into 0.
        /// </summary>
        private int? _progress;
        public int? Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                if (_progress != null)
                {
                    var number = 5.0;
                    var round = Math.Round(_progress.Value / number);
                    round *= number;
                    _progress = (int)round;
                }

                // Raised after rounding, so bindings see the stored multiple of 5 and not the
                // value that was assigned.
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The latest captured or picked photo; it joins Files only after the caption page sends it
        /// back through "UpdateFile".
        /// </summary>
        private File _file;
        public File File
        {
            get => _file;
            set => Set(ref _file, value);
        }

        /// <summary>
        /// The attachments the next send uploads. UpdateFile adds to it, OnRemovePhotoAttachment
        /// removes from it, and ClearRERInputs replaces it with a new collection.
        /// </summary>
        private ObservableCollection<File> _files;
        public ObservableCollection<File> Files
        {
            get => _files;
            set => Set(ref _files, value);
        }

        /// <summary>
        /// Raw bytes of the last photo, copied into the File by ProcessFile and set to null by
        /// ClearRERInputs.
        /// </summary>
        private byte[] _bytesImage;
        public byte[] BytesImage
        {
            get => _bytesImage;
            set => Set(ref _bytesImage, value);
        }

        /// <summary>
        /// Flipped by OnAttachmentTapped to show or hide the camera and gallery buttons.
        /// </summary>
        private bool _showAttachmentButtons;
        public bool ShowAttachmentButtons
        {
            get => _showAttachmentButtons;
            set => Set(ref _showAttachmentButtons, value);
        }
        /// <summary>
        /// Never assigned in this class; SendRer reads it only when the selected part yields no
        /// PlannedAssetId.
        /// </summary>
        private PlannedAsset _selectedPlannedAsset;
        public PlannedAsset SelectedPlannedAsset
        {
            get => _selectedPlannedAsset;
            set => Set(ref _selectedPlannedAsset, value);
        }

        /// <summary>
        /// Set only by SelectPlannedPart. SendRer returns without a message while it is null, and
        /// its AssetId becomes the Flash's PartId.
        /// </summary>
        private Part _selectedPlannedPart;
        public Part SelectedPlannedPart
        {
            get => _selectedPlannedPart;
            set => Set(ref _selectedPlannedPart, value);
        }

        /// <summary>
        /// Taken from the first item of the "SelectPlannedPart" tuple. The Flash is built with
        /// FlashTypeId = 1, and the analytics event logs FlashTypeEnum.Rer, whatever this holds.
        /// </summary>
        private FlashTypeEnum _flashTypeEnum;
        public FlashTypeEnum FlashTypeEnum
        {
            get => _flashTypeEnum;
            set => Set(ref _flashTypeEnum, value);
        }

        /// <summary>
        /// Display name copied from the selected part when it arrives.
        /// </summary>
        private string _assetName;
        public string AssetName
        {
            get => _assetName;
            set => Set(ref _assetName, value);
        }

        #endregion

        /// <summary>
        /// Every tab command must exist before EvaluationsTappedCommand.Execute(null) runs. The two
        /// list loads are async void and not awaited, so the constructor returns before the lists
        /// are filled.
        /// </summary>
        public SendRerFlashViewModel()
        {
            GoBackCommand = new RelayCommand(OnGoBackCommand);
            EvaluationsTappedCommand = new RelayCommand(EvaluationTapped);
            ObservationsTappedCommand = new RelayCommand(ObservationsTapped);
            CommentsTappedCommand = new RelayCommand(CommentsTapped);
            ConclusionsTappedCommand = new RelayCommand(ConclusionsTapped);
            RecommendationsTappedCommand = new RelayCommand(RecommendationsTapped);

            // Created before the "UpdateFile" subscription, so an incoming file always has a
            // collection to join.
            Files = new ObservableCollection<File>();

            InspectionMethods = new ObservableCollection<InspectionMethod>();
            Activities = new  ObservableCollection<Priority>();

            #region Attachment
            
            AttachmentTappedCommand = new RelayCommand(OnAttachmentTapped);
            // The async handlers run inside async lambdas. The camera and gallery methods catch
            // their own exceptions.
            CameraTappedCommand = new RelayCommand(async () => await OnCameraTapped());
            GalleryTappedCommand = new RelayCommand(async () => await OnGalleryTapped());
            ViewImageCommand = new RelayCommand<File>(async img => await OnViewImage(img));
            RemovePhotoAttachmentCommand = new RelayCommand<File>(async img => await OnRemovePhotoAttachment(img));
            SendRerCommand = new RelayCommand(SendRer);

            // Receives the chosen part from the part list and the captioned file from the caption
            // page. Only "GoBackInFlash" is ever unsubscribed in this class; these two never are.
            MessengerService.Subscribe<PlannedAssetPartListViewModel, (FlashTypeEnum, Part)>(this, "SelectPlannedPart", SelectPlannedPart);
            MessengerService.Subscribe<FileCaptionViewModel, File>(this, "UpdateFile", UpdateFile);

            #endregion
            
            // Opens the Evaluation tab once, so the page starts with that tab selected and its
            // editor shown.
            EvaluationsTappedCommand.Execute(null);

            GetInspectionMethods();
            GetActivities();

            // Lets another component start the same confirm-and-pop flow as the back button.
            MessengerService.Subscribe<string>(this, "GoBackInFlash", e => GoBack());
        }

        #region Navigate

        /// <summary>
        /// Back button handler. IsBusy blocks a second confirm dialog while one is open, and
        /// exceptions are swallowed because an async void method has no caller to receive them.
        /// </summary>
        private async void OnGoBackCommand()
        {
            try
            {
                if (IsBusy)
                    return;

                await GoBackMethod();

            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Handler for the "GoBackInFlash" message, with the same guard and flow as
        /// OnGoBackCommand.
        /// </summary>
        private async void GoBack()
        {
            try
            {
                if (IsBusy)
                    return;

                await GoBackMethod();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Unsubscribes before asking, so after the first call the message no longer reaches this
        /// view model even if the user declines. The page is popped only when the user confirms.
        /// </summary>
        private async Task GoBackMethod()
        {
            MessengerService.Unsubscribe<string>(this, "GoBackInFlash");
            
            // IsBusy is true only while the dialog is open, which is the state both callers check.
            IsBusy = true;
            var confirm = await Toast.ShowConfirmDialog(ResourceContainerService.GetString("Back"), ResourceContainerService.GetString("ConfirmExitFromRedaction"));
            IsBusy = false;
            if (confirm)
            {
                await NavigationService.PopAsync();
            }
        }

        /// <summary>
        /// Checks run in this order: permission, part, inspection method, priority, then a confirm
        /// that lists empty sections. Any early return leaves the draft, the button and the files
        /// untouched.
        /// </summary>
        private async void SendRer()
        {
            // Used only in the analytics and error-report dictionaries below.
            var currentVersion = new Version(AppInfo.VersionString);
            try
            {
                if (!Settings.CanSendRER)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
                    return;
                }

                // Unlike the checks that follow, this one stops without showing any message.
                if (SelectedPlannedPart == null)
                {
                    return;
                }

                if (SelectedInspectionMethod == null)
                {
                    Toast.ShowDialog(ResourceContainerService.GetString("SelectAnInspectionMethod"), ResourceContainerService.GetString("YouMustSelectAnInspectionMethodBeforeSending"));
                    return;
                }

                if (SelectedActivity == null)
                {
                    Toast.ShowDialog(ResourceContainerService.GetString("SelectActivity"), ResourceContainerService.GetString("YouMustSelectPriorityBeforeSending"));
                    return;
                }

                // Each empty section adds one bullet line. For example, an empty Evaluation and
                // Conclusion give " • Evaluation\n • Conclusion\n" with the localized names. If
                // the result stays empty, the confirm is skipped.
                var warning = "";

                if (string.IsNullOrEmpty(DescriptionEvaluation))
                {
                    warning += " • " + ResourceContainerService.GetString("Evaluation") + "\n";
                }
                if (string.IsNullOrEmpty(DescriptionObservation))
                {
                    warning +=  " • " + ResourceContainerService.GetString("Observations") + "\n";

                }
                if (string.IsNullOrEmpty(DescriptionComment))
                {
                    warning += " • "+ ResourceContainerService.GetString("Commentary") + "\n";
                }
                if (string.IsNullOrEmpty(DescriptionConclusion))
                {
                    warning +=  " • "+ ResourceContainerService.GetString("Conclusion") + "\n";

                }
                if (string.IsNullOrEmpty(DescriptionRecommendation))
                {
                    warning +=" • "+ResourceContainerService.GetString("Recommendation") + "\n";

                }

                if (!string.IsNullOrEmpty(warning))
                {
                    // Declining returns before anything is built or posted.
                    if (!await Toast.ShowConfirmDialog(
                        ResourceContainerService.GetString(ResourceContainerService.GetString("SomeFieldsAreMissing")),
                        ResourceContainerService.GetString("ThereAreSomeUnfilledFields_") + "\n" + warning +
                        "\n" + ResourceContainerService.GetString("SendAnyway_")))
                    {
                        return;
                    }
                }
                
                // An unset progress is sent as 0, which the setter's rounding leaves at 0.
                Progress = Progress ?? 0;
                var plannedAssetId = SelectedPlannedPart?.PlannedAssetId ?? SelectedPlannedAsset.PlannedAssetId;
                var partId = SelectedPlannedPart?.AssetId;

                // Every call gets a new SyncId and FlashId. Because FlashId is made here,
                // PostFiles can tag the files with it without waiting for the server, so both
                // posts can run at the same time.
                var flash = new Flash
                {
                    SyncId = Guid.NewGuid(),
                    FlashId = Guid.NewGuid(),
                    PlannedAssetId = plannedAssetId,
                    Comments = DescriptionComment,
                    Conclusions = DescriptionConclusion,
                    Evaluation = DescriptionEvaluation,
                    Observations = DescriptionObservation,
                    Recommendations = DescriptionRecommendation,
                    InspectionMethodId = SelectedInspectionMethod.InspectionMethodId,
                    InspectionProgress = Progress.Value,
                    PriorityId = SelectedActivity.PriorityId,
                    Title = Title,
                    PartId = partId,
                    FlashTypeId = 1,
                };

                // From here on, even an exception reaches finally with SendingFlash true, so the
                // draft is cleared.
                SendingFlash = true;
                ButtonIsEnabled = false;
                
                // PostFiles returns true on failure and catches its own exceptions, so an
                // exception from PostRer surfaces through the await below and goes to the general
                // catch.
                var fileErrorTask = PostFiles(flash.FlashId);
                var flashTask = FlashService.PostRer(flash);

                await Task.WhenAll(fileErrorTask, flashTask);

                // Reading Result does not block, since WhenAll has already completed both tasks.
                var fileError = fileErrorTask.Result;

                // A file failure is reported to App Center as a handled error with the user,
                // project, time and app version.
                if (fileError)
                {
                    Console.WriteLine("Post file error");

                    Crashes.TrackError(new Exception("Post file error"), new Dictionary<string, string>
                    {
                        {"SendFlash PostFile, User: ", Settings.UserFullName},
                        {"ProjectId: ", Settings.ProjectSelected.ToString()},
                        {"Datetime: ", DateTime.Now.ToString()},
                        {"AppVersion", currentVersion.ToString()},
                    });
                }

                var message = ResourceContainerService.GetString("FlashSent");

                // A null result from PostRer is treated as a failed send, and so is a failed file
                // upload. The report is kept locally with its files and resending is queued, and
                // the user still gets the same toast.
                if (flashTask.Result == null || fileError)
                {
                    // Files are stored locally only when fileError is true. If only PostRer
                    // failed, the Flash gets HasFile set, but the files that were already uploaded
                    // are not stored again.
                    SaveFlashLocally(flash, fileError);
                    TaskToResendQueue();

                    message = ResourceContainerService.GetString("FlashSent");
                }

                // Logged whenever execution gets this far, whether the send went through or was
                // queued.
                Analytics.TrackEvent("RER Sent", new Dictionary<string, string>
                {
                    {"RER, User: ", Settings.UserFullName},
                    {"Flash: ", FlashTypeEnum.Rer.ToString()},
                    {"Project: ", Settings.ProjectSelected.ToString()},
                    {"Datetime: ", DateTime.Now.ToString()},
                    {"PartId: ", partId.ToString()},
                    {"AppVersion", currentVersion.ToString()}
                });

               
                // The page is popped first, so the toast appears after the user is back on the
                // previous page.
                await NavigationService.PopAsync();

                Toast.ShowToast(message);
            }
            catch (UnauthorizedAccessException)
            {
                // An unauthorized response from either service opens the login page; the finally
                // block still runs.
                NavigationService.GoToLoginPage();
            }
            catch (Exception exception)
            {
                // Other errors are logged and reported but not shown, and the page stays open.
                Console.WriteLine(exception);
                Crashes.TrackError(exception, new Dictionary<string, string>
                {
                    {"SendRer, User: ", Settings.UserFullName},
                    {"Datetime: ", DateTime.Now.ToString()},
                    {"AppVersion", currentVersion.ToString()}
                });
            }
            finally
            {
                // The section texts are stored in Settings, not in fields, so they outlive this
                // view model until they are cleared here, once a send was attempted; after the
                // early validation returns and a cancelled confirm they stay for the next try.
                if (SendingFlash)
                    ClearRERInputs();
                // Reset on every path, so the send button never stays disabled.
                SendingFlash = false;
                ButtonIsEnabled = true;
            }
        }

        /// <summary>
        /// Empties the draft: a new Files collection, null image bytes, and empty strings written
        /// straight to Settings. Because Settings is written directly, the Description* properties
        /// raise no change notification here.
        /// </summary>
        private void ClearRERInputs()
        {
            Files = new ObservableCollection<File>();
            BytesImage = null;
            var value = string.Empty;
            Settings.RERComments = value;
            Settings.RERConclusion = value;
            Settings.RERObservations = value;
            Settings.RERRecommendations = value;
            Settings.REREvaluation = value;
            // Forces a full garbage collection after the image bytes are released.
            GC.Collect();
        }

        /// <summary>
        /// Returns true when the upload failed and false when it worked or there was nothing to
        /// send: Guid.Empty gives true, an empty Files gives false, a null service result gives
        /// true, and any exception gives true.
        /// </summary>
        private async Task<bool> PostFiles(Guid id)
        {
            try
            {
                if (id == Guid.Empty)
                {
                    return true;
                }

                if (!Files.Any())
                {
                    return false;
                }

                // The FlashId is written onto the File objects themselves, so a later local save
                // carries the same EntityId.
                foreach (var file in Files)
                {
                    file.EntityId = id;
                }

                // Posts a list snapshot of Files, not the bound collection itself.
                var fileReturned = await FileService.PostCollection(Files.ToList());

                if (fileReturned == null)
                {
                    Console.WriteLine("Error at save collection files");
                }

                return fileReturned == null;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                return true;
            }
        }

        /// <summary>
        /// The new local id links the stored Flash to its stored files. HasFile says whether any
        /// attachment exists, not whether the files were stored locally.
        /// </summary>
        private void SaveFlashLocally(Flash flash, bool fileError)
        {
            flash.FlashSqlId = Guid.NewGuid();
            flash.HasFile = Files != null && Files.Any();

            FlashSqlService.SaveFlash(flash);

            if (fileError)
            {
                SaveFileLocally(flash.FlashSqlId);
            }
        }

        /// <summary>
        /// Each file gets its own local id plus the Flash's local id, and is saved one at a time.
        /// </summary>
        private void SaveFileLocally(Guid flashSqlId)
        {
            if (Files == null || !Files.Any())
            {
                return;
            }


            foreach (var file in Files)
            {
                file.FileSqlId = Guid.NewGuid();
                file.FlashSqlId = flashSqlId;
                FileSqlService.SaveFile(file);
            }
        }

        /// <summary>
        /// Starts the resend queue only when no resend is already running.
        /// </summary>
        private void TaskToResendQueue()
        {
            if (!Resend.ResendIsRunning)
            {
                Resend.Current.TaskToResendQueue();
            }
        }

        #endregion

        /// <summary>
        /// Handler for "SelectPlannedPart" from the part list. A tuple with a null part is ignored,
        /// so the previous selection stays.
        /// </summary>
        private void SelectPlannedPart(PlannedAssetPartListViewModel arg1, (FlashTypeEnum, Part) arg2)
        {
            if (arg2.Item2 == null)
            {
                return;
            }

            SelectedPlannedPart = arg2.Item2;
            AssetName = SelectedPlannedPart.Name;

            var projectId = SelectedPlannedPart.ParentPartId;
            var plannedAssetId = SelectedPlannedPart.PlannedAssetId;
            var equipment = SelectedPlannedPart.Equipment;

            if (equipment != null)
            {
                var equipmentId = equipment.PlannedAssetId;
            }

            // The flash type comes from the first item of the tuple.
            FlashTypeEnum = arg2.Item1;

            // The part's last RER gives the progress the new one starts from.
            GetRerByPartId(SelectedPlannedPart.AssetId);
        }

        /// <summary>
        /// Loads the part's last RER without being awaited. A null result leaves Progress as it
        /// was, which may still be the value from a previously selected part. A fetched value goes
        /// through the setter's rounding to 5.
        /// </summary>
        private async void GetRerByPartId(Guid assetId)
        {
            try
            {
                var flash = await FlashService.GetRerByPartId(assetId);

                if (flash == null)
                {
                    return;
                }

                Progress = flash.InspectionProgress;
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Swaps in a new collection so the binding sees the change. A null answer or an error
        /// keeps the constructor's empty list, and an unauthorized response opens the login page.
        /// </summary>
        private async void GetInspectionMethods()
        {
            try
            {
                var inspectionMethods = await InspectionMethodService.GetInspectionMethods();

                if (inspectionMethods == null)
                {
                    return;
                }

                InspectionMethods = new ObservableCollection<InspectionMethod>(inspectionMethods);

            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Same pattern as GetInspectionMethods, for the priority list.
        /// </summary>
        private async void GetActivities()
        {
            try
            {
                var priorities = await PriorityService.GetPriorities();
                if (priorities == null)
                {
                    return;
                }

                Activities = new ObservableCollection<Priority>(priorities);


            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        #region Attachment methods
        /// <summary>
        /// Only flips the visibility of the attachment buttons.
        /// </summary>
        public void OnAttachmentTapped()
        {
            ShowAttachmentButtons = !ShowAttachmentButtons;
        }

        /// <summary>
        /// Takes a photo through CrossMediaService at the compression quality from Settings. A null
        /// result stops here; otherwise ProcessFile starts the caption step. Errors are reported to
        /// App Center and not shown to the user.
        /// </summary>
        public async Task OnCameraTapped()
        {
            try
            {
                BytesImage = await CrossMediaService.TakePhotoAsync("images", 80, Settings.CompressionQuality, "name.png");


                if (BytesImage == null)
                    return;

                ProcessFile(BytesImage);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same flow as OnCameraTapped, picking an existing photo instead of taking one.
        /// </summary>
        public async Task OnGalleryTapped()
        {
            try
            {
                BytesImage = await CrossMediaService.PickPhotoAsync(80, Settings.CompressionQuality);

                if (BytesImage == null)
                    return;

                ProcessFile(BytesImage);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Wraps the bytes in a File named from the current time in the "G" format plus ".jpg",
        /// keeping both the raw bytes and a Base64 copy in Data. EntityId stays unset until
        /// PostFiles fills it.
        /// </summary>
        private void ProcessFile(byte[] bytesImage)
        {
            File = new File()
            {
                App = 8,
                Name = DateTime.Now.ToString("G") + ".jpg",
                Detail = "FlashFile",
                Date = DateTime.Now,
                Data = Convert.ToBase64String(bytesImage),
                BytesImage = bytesImage,
                MimeType = "image/jpg",
                Entity = EntityEnum.Flash.ToString()
            };

            // The file is not added to Files here; it comes back through "UpdateFile".
            NavigateToFileCaptionPage(File);
        }
       
        /// <summary>
        /// Requests the caption page and then sends it the file under "NavigateToFileCaptionPage";
        /// failures are only logged.
        /// </summary>
        private void NavigateToFileCaptionPage(File file)
        {
            try
            {
                NavigationService.NavigateTo(AppPages.FileCaptionPage, false, true);

                MessengerService.Send(this, "NavigateToFileCaptionPage", file);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Handler for "UpdateFile" from the caption page. It appends the returned file to Files,
        /// which is what the next send uploads, and ignores null.
        /// </summary>
        private void UpdateFile(FileCaptionViewModel viewModel, File obj)
        {
            try
            {
                if (obj == null)
                {
                    return;
                }

                Files.Add(obj);
                obj = null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        #endregion

        #region PhotoAttachmentList
        public async Task OnViewImage(File img)
        {
            if (img == null)
                return;

            await Task.Delay(100); //delay to avoid bugs

        }

        /// <summary>
        /// Waits 100 ms, asks for confirmation naming the file, then removes that exact object from
        /// Files, so it is no longer uploaded.
        /// </summary>
        public async Task OnRemovePhotoAttachment(File img)
        {
            if (img == null)
                return;

            await Task.Delay(100); //delay to avoid bugs

            if (await Toast.ShowConfirmDialog(
                ResourceContainerService.GetString("DeleteFile"),
                ResourceContainerService.GetString("AreYouSureToDelete_") + img.Name))
            {
                Files.Remove(img);
            }

        }
        #endregion

        /// <summary>
        /// Every tab handler raises its event, resets all five tabs to the unselected look and
        /// hides every editor, then gives its own tab the full label, selected colors, width 3 and
        /// a visible editor. The resets must run first, because they overwrite every tab, including
        /// this one.
        /// </summary>
        private void EvaluationTapped()
        {
            // Tab bar controller
            EvaluationsTappedEvent?.Invoke(null, EventArgs.Empty);

            SetTextTabBar();
            SetTextColorTabBar();
            SetColorTabBar();
            SetColumnTabBar();
            SetDescriptionInVisible();

            EvaluationText = ResourceContainerService.GetString("Evaluation");
            EvaluationTextColor = _selectedTextColotTabBar;
            EvaluationColor = _selectedColorTabBar;
            EvaluationColumn = FormsHelper.ConvertIntToGridLength(_selectedColumnTabBar);

            // Editor visible
            DescriptionEvaluationIsVisible = true;
        }
        /// <summary>
        /// Same pattern as EvaluationTapped, for the Observations tab.
        /// </summary>
        private void ObservationsTapped()
        {
            // Tab bar controller
            ObservationsTappedEvent?.Invoke(null, EventArgs.Empty);

            SetTextTabBar();
            SetTextColorTabBar();
            SetColorTabBar();
            SetColumnTabBar();
            SetDescriptionInVisible();

            ObservationText = ResourceContainerService.GetString("Observations");
            ObservationTextColor = _selectedTextColotTabBar;
            ObservationColor = _selectedColorTabBar;
            ObservationColumn = FormsHelper.ConvertIntToGridLength(_selectedColumnTabBar);

            // Editor visible
            DescriptionObservationIsVisible = true;
        }
        /// <summary>
        /// Same pattern as EvaluationTapped, for the Comments tab.
        /// </summary>
        private void CommentsTapped()
        {
            // Tab bar controller
            CommentsTappedEvent?.Invoke(null, EventArgs.Empty);

            SetTextTabBar();
            SetTextColorTabBar();
            SetColorTabBar();
            SetColumnTabBar();
            SetDescriptionInVisible();

            CommentText = ResourceContainerService.GetString("Commentary");
            CommentTextColor = _selectedTextColotTabBar;
            CommentColor = _selectedColorTabBar;
            CommentColumn = FormsHelper.ConvertIntToGridLength(_selectedColumnTabBar);

            // Editor visible
            DescriptionCommentIsVisible = true;
        }
        /// <summary>
        /// Same pattern as EvaluationTapped, for the Conclusions tab.
        /// </summary>
        private void ConclusionsTapped()
        {
            // Tab bar controller
            ConclusionsTappedEvent?.Invoke(null, EventArgs.Empty);

            SetTextTabBar();
            SetTextColorTabBar();
            SetColorTabBar();
            SetColumnTabBar();
            SetDescriptionInVisible();

            ConclusionText = ResourceContainerService.GetString("Conclusion");
            ConclusionTextColor = _selectedTextColotTabBar;
            ConclusionColor = _selectedColorTabBar;
            ConclusionColumn = FormsHelper.ConvertIntToGridLength(_selectedColumnTabBar);

            // Editor visible
            DescriptionConclusionIsVisible = true;
        }
        /// <summary>
        /// Same pattern as EvaluationTapped, for the Recommendations tab, raising the event named
        /// with "CEvent".
        /// </summary>
        private void RecommendationsTapped()
        {
            // Tab bar controller
            RecommendationsTappedCEvent?.Invoke(null, EventArgs.Empty);

            SetTextTabBar();
            SetTextColorTabBar();
            SetColorTabBar();
            SetColumnTabBar();
            SetDescriptionInVisible();

            RecommendationText = ResourceContainerService.GetString("Recommendation");
            RecommendationTextColor = _selectedTextColotTabBar;
            RecommendationColor = _selectedColorTabBar;
            RecommendationColumn = FormsHelper.ConvertIntToGridLength(_selectedColumnTabBar);

            // Editor visible
            DescriptionRecommendationIsVisible = true;
        }
        /// <summary>
        /// Closed tabs show single letters; Comment and Conclusion both show "C" and differ only by
        /// their position.
        /// </summary>
        private void SetTextTabBar()
        {
            EvaluationText = "E";
            ObservationText = "O";
            CommentText = "C";
            ConclusionText = "C";
            RecommendationText = "R";
        }

        private void SetTextColorTabBar()
        {
            EvaluationTextColor = _unselectedTextColotTabBar;
            ObservationTextColor = _unselectedTextColotTabBar;
            CommentTextColor = _unselectedTextColotTabBar;
            ConclusionTextColor = _unselectedTextColotTabBar;
            RecommendationTextColor = _unselectedTextColotTabBar;
        }

        private void SetColorTabBar()
        {
            EvaluationColor = _unselectedColorTabBar;
            ObservationColor = _unselectedColorTabBar;
            CommentColor = _unselectedColorTabBar;
            ConclusionColor = _unselectedColorTabBar;
            RecommendationColor = _unselectedColorTabBar;
        }

        /// <summary>
        /// Sets every column back to width value 1 before the calling handler sets its own to 3.
        /// </summary>
        private void SetColumnTabBar()
        {
            EvaluationColumn = FormsHelper.ConvertIntToGridLength(_unselectedColumnTabBar);
            ObservationColumn = FormsHelper.ConvertIntToGridLength(_unselectedColumnTabBar);
            CommentColumn = FormsHelper.ConvertIntToGridLength(_unselectedColumnTabBar);
            ConclusionColumn = FormsHelper.ConvertIntToGridLength(_unselectedColumnTabBar);
            RecommendationColumn = FormsHelper.ConvertIntToGridLength(_unselectedColumnTabBar);
        }

        /// <summary>
        /// Hides all five editors; the calling handler then shows exactly one again.
        /// </summary>
        private void SetDescriptionInVisible()
        {
            DescriptionEvaluationIsVisible = false;
            DescriptionObservationIsVisible = false;
            DescriptionCommentIsVisible = false;
            DescriptionConclusionIsVisible = false;
            DescriptionRecommendationIsVisible = false;
        }
    }
}

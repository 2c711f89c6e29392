/*
 * Backs a screen where the user writes a flash report on a planned asset or one of its parts,
 * attaches photos, and sends it. The asset, the part and the flash type arrive as messenger
 * messages. Each selection sets the flash's display name, color and numeric type id, then reloads
 * the inspection methods. Photos are taken or picked, passed by message to a caption page, and
 * come back through "UpdateFile" into Files. SendFlash checks the form, builds a Flash, and
 * uploads it together with the files; if either upload fails it stores them in SQLite and starts
 * the resend queue.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class SendSimpleFlashViewModel : BaseViewModel
    {
        public ICommand GoBackCommand { get; set; }

        public SendSimpleFlashViewModel()
        {
            // Files must exist before any "UpdateFile" message arrives, because UpdateFile adds to
            // it directly.
            Files = new ObservableCollection<File>();

            #region Commands

            GoBackCommand = new RelayCommand(OnGoBackCommand);
            AttachmentTappedCommand = new RelayCommand(OnAttachmentTapped);
            // The camera and gallery handlers catch their own exceptions, so nothing escapes these
            // fire-and-forget lambdas.
            CameraTappedCommand = new RelayCommand(async ()=> await OnCameraTapped());
            GalleryTappedCommand = new RelayCommand(async () => await OnGalleryTapped());
            ViewImageCommand = new RelayCommand<File>(async (img) => await OnViewImage(img));
            PlannedAssetMethods = new ObservableCollection<PlannedAssetMethod>();
            RemovePhotoAttachmentCommand = new RelayCommand<File>(async (img) => await OnRemovePhotoAttachment(img));

            SendFlashCommand = new RelayCommand(SendFlash);

            #endregion Commands

            #region MessagesSubscriptions
            // Each subscription accepts only the named sender type. Both selection messages also
            // set FlashType, so the most recent message decides the flash type.
            MessengerService.Subscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum flashType, PlannedAsset gi)>(this, "SelectPlannedEquipment", SetPlannedEquipment);
            MessengerService.Subscribe<PlannedAssetPartListViewModel, (FlashTypeEnum flashType, Part part)>(this, "SelectPlannedPart", SelectPlannedPart);

            MessengerService.Subscribe<FileCaptionViewModel, File>(this, "UpdateFile", UpdateFile);

            // This message takes the same confirmed-exit path as the back command. GoBackMethod
            // removes this subscription on its first run, even when the user then declines, so
            // later "GoBackInFlash" messages do nothing.
            MessengerService.Subscribe<string>(this, "GoBackInFlash", (e) => { GoBack(); });

            #endregion MessagesSubscriptions
        }

        #region Command methods

        /// <summary>
        /// Returns at once while IsBusy is set, so a second tap during the exit confirmation does
        /// not open another dialog. Any exception is discarded.
        /// </summary>
        private async void OnGoBackCommand()
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                await GoBackMethod();

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same guard and path as OnGoBackCommand, but reached through the "GoBackInFlash" message
        /// instead of a command.
        /// </summary>
        private async void GoBack()
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                await GoBackMethod();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// IsBusy is true only while the confirmation dialog is open. The page is popped only if
        /// the user confirms; otherwise the screen stays as it is.
        /// </summary>
        private async Task GoBackMethod()
        {
            MessengerService.Unsubscribe<string>(this, "GoBackInFlash");
            IsBusy = true;
            var confirm = await Toast.ShowConfirmDialog(
                ResourceContainerService.GetString("Back"),
                ResourceContainerService.GetString("ConfirmExitFromRedaction"));

            IsBusy = false;
            if (confirm)
            {
                await NavigationService.PopAsync();
            }
        }

        /// <summary>
        /// Steps run in this order: send confirmation, id lookup, description check,
        /// inspection-method check, then the uploads. Every early return still passes through the
        /// finally block below.
        /// </summary>
        private async void SendFlash()
        {
            // The app version is read before the try block and is attached to every analytics and
            // error record this method writes.
            var appVersion = new Version(AppInfo.VersionString);
            try
            {
                var confirmAlert = await Toast.ShowConfirmDialog(
                    ResourceContainerService.GetString("SendFlashAsk"),
                    ResourceContainerService.GetString("ConfirmSendFlashAsk"));

                if (!confirmAlert)
                {
                    return;
                }

                // A selected part's PlannedAssetId takes priority over the asset's. If neither a
                // part nor an asset is selected, the access throws and the general catch below
                // only logs it.
                var plannedAssetId = SelectedPlannedPart?.PlannedAssetId ?? SelectedPlannedAsset.PlannedAssetId;

                Guid partId;
                // The part id sent is the selected part's AssetId if a part is selected, and the
                // asset's own AssetId if none is, whether or not the asset has parts.
                if (SelectedPlannedAsset != null && SelectedPlannedAsset.Parts.Any())
                {
                    partId = SelectedPlannedPart?.AssetId ?? SelectedPlannedAsset.AssetId;
                }
                else
                {
                    partId = SelectedPlannedPart?.AssetId ?? SelectedPlannedAsset.AssetId;
                }

                // The description is checked only after the user has confirmed the send. Null and
                // empty are rejected, but a whitespace-only description passes.
                if (string.IsNullOrEmpty(Description))
                {
                    await Toast.ShowConfirmDialog(ResourceContainerService.GetString("SomeFieldsAreMissing"), ResourceContainerService.GetString("WriteCommentBeforeSending"));
                    return;
                }

                // SyncId and FlashId are new Guids on every send. FlashId is also passed to
                // PostFiles, so the files are linked to this flash. FlashTypeId takes the numeric
                // FlashId property set by SetFlashType; for example, Pre gives 4.
                var flashObj = new Flash
                {
                    SyncId = Guid.NewGuid(),
                    PlannedAssetId = plannedAssetId,
                    Observations = Description,
                    FlashTypeId = FlashId,
                    Title = Title,
                    PartId = partId,
                    FlashId = Guid.NewGuid(),
                };

                // Only SetFlashType's Pre and Fre branches turn this flag on, so only those types
                // require an inspection method.
                if (InspectionMethodIsEnabled)
                {
                    if (SelectedInspectionMethod == null)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("YouMustSelectAnInspectionMethodBeforeSending"));
                        return;
                    }

                    flashObj.InspectionMethodId = SelectedInspectionMethod.InspectionMethodId;
                }

                // The flags are set only after every check has passed. The finally block restores
                // them on every exit.
                SendingFlash = true;
                ButtonIsEnabled = false;

                // PostFiles starts at once and is not awaited here, so the file upload overlaps
                // the flash post started by the switch.
                var taskPostFiles = PostFiles(flashObj.FlashId);
                Task<Flash> postFlashTask = null;

                // Each handled enum value maps to its own FlashService post method. All of them
                // receive the same Flash object.
                switch (FlashType)
                {
                    case FlashTypeEnum.Gi:
                        postFlashTask = FlashService.PostGi(flashObj);
                        break;
                    case FlashTypeEnum.Pre:
                        postFlashTask = FlashService.PostPre(flashObj);
                        break;
                    case FlashTypeEnum.Fre:
                        postFlashTask = FlashService.PostFre(flashObj);
                        break;
                    case FlashTypeEnum.Tr:
                        postFlashTask = FlashService.PostTr(flashObj);
                        break;
                    case FlashTypeEnum.Sla:
                        postFlashTask = FlashService.PostSla(flashObj);
                        break;
                    case FlashTypeEnum.RerA:
                        postFlashTask = FlashService.PostRerA(flashObj);
                        break;
                    default:
                        break;
                }

                // Both uploads run at once and neither is awaited before the other starts. If
                // FlashType has no case in the switch, postFlashTask stays null and Task.WhenAll
                // throws ArgumentException, which the general catch below only logs.
                await Task.WhenAll(taskPostFiles, postFlashTask);

                var resultFile = taskPostFiles.Result; //True si hubo error
                if (resultFile)
                {
                    Console.WriteLine("Post file error");
                    // Only the file failure is logged here, with the part and project ids. The
                    // flash result is still handled below.
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(new Exception("Post file error"), new Dictionary<string, string>
                        {
                            { "SendFlash PostFile, User: ", Settings.UserFullName },
                            { "PartId: ", $"{partId}" },
                            { "ProjectId: ", Settings.ProjectSelected.ToString() },
                            { "Datetime: ", DateTime.Now.ToString() },
                            { "AppVersion", appVersion.ToString() },
                        });
                }

                // Task.WhenAll has already completed, so reading Result here does not block.
                var resultFlash = postFlashTask.Result;
                var strRes = ResourceContainerService.GetString("FlashSent");

                // A null flash result means the post did not reach the server. The flash is kept
                // in SQLite and resending is triggered, as it is when only the photos' upload
                // failed. The photos are stored locally only when their own upload failed.
                if (resultFlash == null || resultFile)
                {
                    SaveFlashLocally(flashObj, resultFile);
                    // Resending starts only if a resend run is not already in progress; see
                    // TaskToResendQueue.
                    TaskToResendQueue();
                    strRes = ResourceContainerService.GetString("FlashSent");
                }

                // The page is popped, and the same "FlashSent" toast is shown, whether the flash
                // went to the server or was stored locally.
                await NavigationService.PopAsync();
                Toast.ShowToast(strRes);

                Analytics.TrackEvent("FlashSent", new Dictionary<string, string>
                    {
                        { "SendFlash, User: ", Settings.UserFullName },
                        { "Flash: ", FlashType.ToString() },
                        { "Project: ", Settings.ProjectSelected.ToString() },
                        { "Datetime: ", DateTime.Now.ToString() },
                        { "PartId: ", $"{partId}" },
                        { "AppVersion", appVersion.ToString() },
                    });

                // Replacing Files with a new empty collection keeps the sent attachments from
                // carrying over to a later send.
                Files = new ObservableCollection<File>();

            }
            catch (UnauthorizedAccessException ex)
            {
                // An authorization failure from either upload sends the user to the login page
                // without logging.
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex, new Dictionary<string, string>
                    {
                        { "SendFlash, User: ", Settings.UserFullName },
                        { "ProjectId: ", Settings.ProjectSelected.ToString() },
                        { "Datetime: ", DateTime.Now.ToString() },
                        { "AppVersion", appVersion.ToString() },
                });
            }
            finally
            {
                // This runs on every exit, including the early returns for a declined confirmation
                // or missing fields, so the send button is never left disabled.
                SendingFlash = false;
                ButtonIsEnabled = true;
                GC.Collect();
            }
        }

        /// <summary>
        /// Returns true when there was an error and false otherwise. An empty id counts as an
        /// error, no files counts as success with nothing uploaded, and any exception counts as an
        /// error. For example, three files with id X each get EntityId X and are posted as one
        /// list.
        /// </summary>
        public async Task<bool> PostFiles(Guid id)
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

                foreach (var item in Files)
                {
                    // EntityId links each file to the flash by the same Guid the flash itself is
                    // posted with.
                    item.EntityId = id;
                }
                var fileResult = await FileService.PostCollection(Files.ToList());
                if (fileResult==null)
                {
                    Console.WriteLine("Error at save collection files");
                    Microsoft.AppCenter.Crashes.Crashes.TrackError(new Exception("Error at save collection files"), new Dictionary<string, string>
                                   {
                                       { "SendFlash PostFile collection, User: ", Settings.UserFullName },
                                       { "ProjectId: ", Settings.ProjectSelected.ToString() },
                                       { "Datetime: ", DateTime.Now.ToString() },
                                       { "AppVersion", new Version(AppInfo.VersionString).ToString() },
                                   });
                }

                // A null response from PostCollection is the only non-exception failure. Any
                // non-null response counts as success.
                var result = fileResult == null;
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Crashes.TrackError(ex, new Dictionary<string, string>
                           {
                               { "PostFiles, User: ", Settings.UserFullName },
                               { "Datetime: ", DateTime.Now.ToString() },
                           });
                return true;
            }
        }

        /// <summary>
        /// FlashSqlId is a new local key for the stored flash. HasFile is true whenever photos are
        /// attached, even if their own upload succeeded.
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
        /// Returns without saving when there are no files. Each saved file gets a new local key and
        /// points to the stored flash through FlashSqlId.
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

        private void TaskToResendQueue()
        {
            // Checking ResendIsRunning first keeps a second queue run from starting while one is
            // active.
            if (!Resend.ResendIsRunning)
            {
                Resend.Current.TaskToResendQueue();
            }
        }


        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand ViewImageCommand { get; set; }
        public ICommand RemovePhotoAttachmentCommand { get; set; }
        public ICommand SendFlashCommand { get; set; }
        private ObservableCollection<PlannedAssetMethod> PlannedAssetMethods;



        public void OnAttachmentTapped()
        {
            // Toggles whether the camera and gallery buttons are shown.
            ShowAttachmentButtons = !ShowAttachmentButtons;
        }

        public async Task OnCameraTapped()
        {
            try
            {
                // Returns null when the user cancels, and the method then ends without touching
                // File.
                BytesImage = await CrossMediaService.TakePhotoAsync(
                    "images" //FOLDER Name
                    , 80 //Indice de calidad
                    , Settings.CompressionQuality
                    , "name.jpg" //Photo Name 
                );

                if (BytesImage == null)
                {
                    return;
                }

                // The processed photo is kept in File and the raw bytes are cleared. The photo is
                // not added to Files until the caption page returns it through "UpdateFile".
                File = ProcessFile(BytesImage, "FlashFile", EntityEnum.Flash.ToString());

                BytesImage = null;

                NavigateToFileCaptionPage(File);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex.Message);
            }

        }

        public async Task OnGalleryTapped()
        {
            try
            {
                // Same flow as OnCameraTapped, except that the photo is picked from the gallery
                // instead of being taken.
                BytesImage = await CrossMediaService.PickPhotoAsync(80, Settings.CompressionQuality);

                if (BytesImage == null)
                {
                    return;
                }

                File = ProcessFile(BytesImage, "FlashFile", EntityEnum.Flash.ToString());
                BytesImage = null;

                NavigateToFileCaptionPage(File);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex.Message);
            }

        }

        private void NavigateToFileCaptionPage(File file)
        {
            try
            {
                // The page is opened first, and the file is then sent to the caption page's view
                // model by message instead of as a navigation argument.
                NavigationService.NavigateTo(AppPages.FileCaptionPage);

                MessengerService.Send(this, "NavigateToFileCaptionPage", file);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex);
            }
        }

        private void UpdateFile(FileCaptionViewModel viewModel, File obj)
        {
            try
            {
                // A null file from the caption page is ignored. A non-null file is appended with
                // no duplicate check, so the same file sent twice appears twice.
                if (obj == null)
                {
                    return;
                }

                Files.Add(obj);
                obj = null;
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex);
            }
        }

        public async Task OnViewImage(File img)
        {
            // A null image is ignored; otherwise the method only waits 100 milliseconds.
            if (img == null)
            {
                return;
            }

            await Task.Delay(100);
        }

        public async Task OnRemovePhotoAttachment(File img)
        {
            if (img == null)
            {
                return;
            }

            await Task.Delay(100);

            // The file name is appended to the confirmation text. The file leaves Files only if
            // the user answers yes.
            var resp = await Toast.ShowConfirmDialog(
                ResourceContainerService.GetString("DeleteFile"),
                ResourceContainerService.GetString("AreYouSureToDelete_") + img.Name);

            if (resp)
            {
                Files.Remove(img);
            }
        }

        /// <summary>
        /// A null part is ignored. The part replaces any earlier part, but SelectedPlannedAsset is
        /// left as it was. SetFlashType must run after FlashType is set, because it reads that
        /// property.
        /// </summary>
        private void SelectPlannedPart(PlannedAssetPartListViewModel arg1, (FlashTypeEnum flashType, Part part) arg2)
        {
            if (arg2.part == null)
            {
                return;
            }

            SelectedPlannedPart = arg2.part;
            TitleName = SelectedPlannedPart.Name;
            FlashType = arg2.flashType;
            SetFlashType();
            GetInspectionMethods();
        }

        /// <summary>
        /// A null asset is ignored. An earlier SelectedPlannedPart is not cleared, so in SendFlash
        /// its ids still take priority over the new asset's.
        /// </summary>
        private void SetPlannedEquipment(PlannedAssetFlashTabViewModel arg1, (FlashTypeEnum flashType, PlannedAsset gi) arg2)
        {
            if (arg2.gi == null)
            {
                return;
            }

            SelectedPlannedAsset = arg2.gi;
            FlashType = arg2.flashType;
            TitleName = SelectedPlannedAsset.Name;
            SetFlashType();
            GetInspectionMethods();
        }

        private async void GetInspectionMethods()
        {
            try
            {
                // While a load is running, further calls return at once, so a second selection
                // made during a load keeps the list from the first load.
                if (LoadingInspectionMethods)
                {
                    return;
                }

                LoadingInspectionMethods = true;
                var inspectionMethodsList = await InspectionMethodService.GetInspectionMethods();
                LoadingInspectionMethods = false;

                // A null result keeps the previous InspectionMethods list.
                if (inspectionMethodsList == null)
                {
                    return;
                }

                InspectionMethods = new ObservableRangeCollection<InspectionMethod>(inspectionMethodsList);
            }
            catch (UnauthorizedAccessException ex)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex);
            }
            finally
            {
                // Cleared here as well, so an exception thrown during the load cannot leave the
                // flag set and block every later load.
                LoadingInspectionMethods = false;
            }
        }

        private void SetFlashType()
        {
            // Cleared first so that only the Pre and Fre branches enable it. An enum value with no
            // branch here keeps the name, color and id left by the previous selection.
            InspectionMethodIsEnabled = false;

            if (FlashType == FlashTypeEnum.Gi)
            {
                FlashName = FlashTypeEnum.Gi.ToString().ToUpper();
                FlashColor = Settings.GiColor;
                FlashId = 9;
                return;
            }

            if (FlashType == FlashTypeEnum.Pre)
            {
                FlashName = FlashTypeEnum.Pre.ToString().ToUpper();
                FlashColor = Settings.PreColor;
                FlashId = 4;
                InspectionMethodIsEnabled = true;
                return;
            }

            if (FlashType == FlashTypeEnum.Fre)
            {
                // For example, Fre gives the name "FRE", the color from Settings, type id 5, and a
                // required inspection method.
                FlashName = FlashTypeEnum.Fre.ToString().ToUpper();
                FlashColor = Settings.FreColor;
                FlashId = 5;
                InspectionMethodIsEnabled = true;
                return;
            }

            if (FlashType == FlashTypeEnum.Tr)
            {
                FlashName = FlashTypeEnum.Tr.ToString().ToUpper();
                FlashColor = Settings.TrColor;
                FlashId = 3;
                return;
            }

            if (FlashType == FlashTypeEnum.RerA)
            {
                // RerA uses a hyphenated name instead of the enum's ToString form.
                FlashName = "RER-A";
                FlashColor = Settings.ReraColor;
                FlashId = 8;
                return;
            }

            if (FlashType == FlashTypeEnum.Sla)
            {
                FlashName = FlashTypeEnum.Sla.ToString().ToUpper();
                FlashColor = Settings.SlaColor;
                FlashId = 2;
                return;
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Starts as true, so the send button is enabled before any send has been made.
        /// </summary>
        private bool _buttonIsEnabled = true;

        /// <summary>
        /// Each property below keeps its value in the backing field listed under Attributes and is
        /// written through the base class's Set.
        /// </summary>
        public bool ButtonIsEnabled
        {
            get => _buttonIsEnabled;
            set => Set(ref _buttonIsEnabled, value);
        }

        public bool InspectionMethodIsEnabled
        {
            get => _inspectionMethodIsEnabled;
            set => Set(ref _inspectionMethodIsEnabled, value);
        }

        public bool SendingFlash
        {
            get => _sendingFlash;
            set => Set(ref _sendingFlash, value);
        }

        public bool LoadingInspectionMethods
        {
            get => _loadingInspectionMethods;
            set => Set(ref _loadingInspectionMethods, value);
        }

        public PlannedAsset SelectedPlannedAsset
        {
            get => _selectedPlannedAsset;
            set => Set(ref _selectedPlannedAsset, value);
        }

        public Part SelectedPlannedPart
        {
            get => _selectedPlannedPart;
            set => Set(ref _selectedPlannedPart, value);
        }
        public string TitleName
        {
            get => _titleName;
            set => Set(ref _titleName, value);
        }
        public FlashTypeEnum FlashType
        {
            get => _flashTypeEnum;
            set => Set(ref _flashTypeEnum, value);
        }
        public string FlashName
        {
            get => _flashName;
            set => Set(ref _flashName, value);
        }
        /// <summary>
        /// The numeric flash type, sent as Flash.FlashTypeId. It is not the Guid FlashId that each
        /// sent flash receives.
        /// </summary>
        public int FlashId
        {
            get => _flashId;
            set => Set(ref _flashId, value);
        }
        public string FlashColor
        {
            get => _flashColor;
            set => Set(ref _flashColor, value);
        }
        public File File
        {
            get => _file;
            set => Set(ref _file, value);
        }
        /// <summary>
        /// Replaced as a whole after a successful send, so any code holding the old collection no
        /// longer sees later attachments.
        /// </summary>
        public ObservableCollection<File> Files
        {
            get => _files;
            set => Set(ref _files, value);
        }
        /// <summary>
        /// Holds the image bytes only between capture and ProcessFile; it is cleared right after.
        /// </summary>
        public byte[] BytesImage
        {
            get => _bytesImage;
            set => Set(ref _bytesImage, value);
        }
        public bool ShowAttachmentButtons
        {
            get => _showAttachmentButtons;
            set => Set(ref _showAttachmentButtons, value);
        }
        public string Description
        {
            get => _description;
            set => Set(ref _description, value);
        }
        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public InspectionMethod SelectedInspectionMethod
        {
            get => _selectedInspectionMethod;
            set => Set(ref _selectedInspectionMethod, value);
        }
        public ObservableRangeCollection<InspectionMethod> InspectionMethods
        {
            get => _inspectionMethods;
            set => Set(ref _inspectionMethods, value);
        }

        #endregion Properties

        #region Attributes

        private bool _inspectionMethodIsEnabled;

        private bool _sendingFlash;

        private bool _loadingInspectionMethods;

        private PlannedAsset _selectedPlannedAsset; // es de equipo
        private Part _selectedPlannedPart;
        private string _titleName;
        private FlashTypeEnum _flashTypeEnum;
        private string _flashName;
        private int _flashId;
        private string _flashColor;
        private File _file;
        private ObservableCollection<File> _files;
        private byte[] _bytesImage;
        private bool _showAttachmentButtons;
        private string _description;
        private string _title;

        private InspectionMethod _selectedInspectionMethod;
        private ObservableRangeCollection<InspectionMethod> _inspectionMethods;
        #endregion Attributes
    }
}

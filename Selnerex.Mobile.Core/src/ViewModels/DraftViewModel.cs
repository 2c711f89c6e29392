/*
 * Builds a draft for one part, made of an inspection method, an evaluation text and attached
 * photos or files, and then sends it. Three "OpenPartToDraft" subscriptions set up the page. With
 * one planned method, that method is fixed in the picker; with a collection, the picker offers the
 * methods not yet planned. Send checks permission and inputs and builds the Draft with an id made
 * on the device. Online, it posts the draft and then its files; otherwise QueueDraft stores both
 * locally and starts the Resend queue. CleanUp resets every field between parts, and the
 * constructor also runs it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using MimeMapping;
using Plugin.FilePicker;
using static Selnerex.Mobile.Core.Services.Context;
using File = Selnerex.Mobile.Core.Models.File;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// A draft of a part: its evaluation and attachments for one inspection method. The method
    /// comes with the part ("OpenPartToDraft"), or is picked here when the draft adds a record.
    /// Sent, the draft and then its files go to the server; offline (or when the server refuses
    /// it) both are kept on the device and queued for Resend.
    /// </summary>
    public class DraftViewModel : BaseViewModel
    {
        private Part _part;
        private string _componentName;
        private bool _inspectionMethodSelectorIsVisible;
        private ObservableCollection<InspectionMethod> _inspectionMethods;
        private InspectionMethod _selectedInspectionMethod;
        private bool _loadingInspectionMethod;
        private string _evaluation;
        private bool _showAttachmentButtons;
        private ObservableRangeCollection<File> _attaches;
        /// <summary>
        /// Starts enabled; Send turns it off while a send is under way.
        /// </summary>
        private bool _buttonIsEnabled = true;
        private bool _sendingFlash;

        public Part Part
        {
            get => _part;
            set => Set(ref _part, value);
        }

        public string ComponentName
        {
            get => _componentName;
            set => Set(ref _componentName, value);
        }

        public bool InspectionMethodSelectorIsVisible
        {
            get => _inspectionMethodSelectorIsVisible;
            set => Set(ref _inspectionMethodSelectorIsVisible, value);
        }

        public ObservableCollection<InspectionMethod> InspectionMethods
        {
            get => _inspectionMethods;
            set => Set(ref _inspectionMethods, value);
        }

        public InspectionMethod SelectedInspectionMethod
        {
            get => _selectedInspectionMethod;
            set => Set(ref _selectedInspectionMethod, value);
        }

        public bool LoadingInspectionMethod
        {
            get => _loadingInspectionMethod;
            set => Set(ref _loadingInspectionMethod, value);
        }

        public string Evaluation
        {
            get => _evaluation;
            set => Set(ref _evaluation, value);
        }

        public bool ShowAttachmentButtons
        {
            get => _showAttachmentButtons;
            set => Set(ref _showAttachmentButtons, value);
        }

        public ObservableRangeCollection<File> Attaches
        {
            get => _attaches;
            set => Set(ref _attaches, value);
        }

        public bool ButtonIsEnabled
        {
            get => _buttonIsEnabled;
            set => Set(ref _buttonIsEnabled, value);
        }

        public bool SendingFlash
        {
            get => _sendingFlash;
            set => Set(ref _sendingFlash, value);
        }

        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand OpenFileAttachmentCommand { get; set; }
        public ICommand DeleteAttachmentCommand { get; set; }
        public ICommand SendCommand { get; set; }

        public DraftViewModel()
        {
            // Gives the collections their first empty instances, so bindings never see null lists.
            CleanUp();
            AttachmentTappedCommand = new RelayCommand(() => ShowAttachmentButtons = !ShowAttachmentButtons);
            // Camera and gallery both go through AddPhoto, which adds the image only if one comes
            // back.
            CameraTappedCommand = new RelayCommand(() =>
                AddPhoto(() => CrossMediaService.TakePhotoAsync("images", 80, Settings.CompressionQuality, "name.png")));
            GalleryTappedCommand = new RelayCommand(() =>
                AddPhoto(() => CrossMediaService.PickPhotoAsync(80, Settings.CompressionQuality)));
            OpenFileAttachmentCommand = new RelayCommand(OnOpenFileAttachment);
            DeleteAttachmentCommand = new RelayCommand<File>(OnDeleteAttachment);
            SendCommand = new RelayCommand(async () => await Send());

            // All three listen to the same message name. The first two differ only by sender and
            // both open a fixed method; the third carries a collection of planned methods and
            // opens the method choice.
            MessengerService.Subscribe<SelectPlannedAssetMethodViewModel, (Part part, PlannedAssetMethod plannedAssetItem)>(
                this, "OpenPartToDraft", (sender, args) => OpenForMethod(args.part, args.plannedAssetItem));
            MessengerService.Subscribe<SelectMarkPopupViewModel, (Part part, PlannedAssetMethod plannedAssetItem)>(
                this, "OpenPartToDraft", (sender, args) => OpenForMethod(args.part, args.plannedAssetItem));
            MessengerService.Subscribe<SelectPlannedAssetMethodViewModel, (Part part, ObservableCollection<PlannedAssetMethod> plannedAssetItemCollection)>(
                this, "OpenPartToDraft", async (sender, args) => await OpenWithMethodChoice(args.part, args.plannedAssetItemCollection));
        }

        /// <summary>
        /// No selector is shown here, since CleanUp has hidden it. The picker holds just this
        /// method, or nothing when the method or its inspection method is null.
        /// </summary>
        private void OpenForMethod(Part part, PlannedAssetMethod method)
        {
            CleanUp();
            Part = part;
            ComponentName = part?.Name;
            // The picker keeps a selection only among its items, so the items come first.
            InspectionMethods = new ObservableCollection<InspectionMethod>(new[] { method?.InspectionMethod }.Where(m => m != null));
            SelectedInspectionMethod = method?.InspectionMethod;
        }

        /// <summary>
        /// A new record: the methods to pick from are the inspection methods not yet planned for
        /// the part (from the server, or offline from the device).
        /// </summary>
        private async Task OpenWithMethodChoice(Part part, ObservableCollection<PlannedAssetMethod> planned)
        {
            CleanUp();
            Part = part;
            ComponentName = part?.Name;
            InspectionMethodSelectorIsVisible = true;
            try
            {
                LoadingInspectionMethod = true;
                // Online, the full list comes from the server; offline, it comes from the device
                // copy.
                var methods = Resend.Current.HasInternetConnection()
                    ? await InspectionMethodService.GetInspectionMethods()
                    : await InspectionMethodSqlService.GetInspectionMethod();
                // Methods already planned for the part are left out: with methods 1, 2 and 3 and
                // method 2 planned, the picker offers 1 and 3. A null collection excludes nothing.
                var plannedIds = planned?.Select(p => p.InspectionMethodId).ToList() ?? new List<int>();
                InspectionMethods = new ObservableCollection<InspectionMethod>(
                    (methods ?? new List<InspectionMethod>()).Where(m => !plannedIds.Contains(m.InspectionMethodId)));
            }
            catch (Exception e)
            {
                // On a failure the picker keeps the empty list CleanUp gave it, and the spinner
                // still stops.
                Console.WriteLine(e.Message);
            }
            finally
            {
                LoadingInspectionMethod = false;
            }
        }

        /// <summary>
        /// Empties the page for the next part; the page calls it when it leaves the screen.
        /// </summary>
        public void CleanUp()
        {
            // New collections are created rather than cleared, so the old list objects are left
            // unchanged.
            Part = null;
            ComponentName = null;
            InspectionMethodSelectorIsVisible = false;
            InspectionMethods = new ObservableCollection<InspectionMethod>();
            SelectedInspectionMethod = null;
            Evaluation = null;
            ShowAttachmentButtons = false;
            Attaches = new ObservableRangeCollection<File>();
            ButtonIsEnabled = true;
            SendingFlash = false;
        }

        public async Task Send()
        {
            try
            {
                // The permission check comes first, so without permission nothing else is
                // validated.
                if (!Settings.ApplicationFunctionSendDraft)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
                    return;
                }
                // A missing part or a send already under way is ignored without a message.
                if (Part == null || SendingFlash)
                    return;
                if (SelectedInspectionMethod == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("YouMustSelectAnInspectionMethodBeforeSending"));
                    return;
                }
                if (string.IsNullOrWhiteSpace(Evaluation))
                {
                    Toast.ShowToast(ResourceContainerService.GetString("YouMustWriteAnEvaluationBeforeSubmitting"));
                    return;
                }

                // Both flags block a second tap until the finally below resets them.
                SendingFlash = true;
                ButtonIsEnabled = false;
                // The id is made here so that queued files can point at the draft before the
                // server has seen it.
                var draft = new Draft
                {
                    DraftId = Guid.NewGuid(),
                    SyncId = Guid.NewGuid(),
                    DateTime = DateTime.UtcNow,
                    PartId = Part.AssetId,
                    PlannedAssetId = Part.PlannedAssetId,
                    InspectionMethodId = SelectedInspectionMethod.InspectionMethodId,
                    Evaluation = Evaluation,
                    UserId = Settings.UserId
                };
                // A copy of the list is sent, so later changes to Attaches do not affect it.
                var files = Attaches.ToList();

                // Offline skips the server. A null result, whether offline or refused, sends the
                // draft to the device queue.
                var sent = Resend.Current.HasInternetConnection() ? await DraftService.SendDraft(draft) : null;
                if (sent != null)
                {
                    // The files point at the id the server returned. A failed file upload is only
                    // logged, and the draft still counts as sent.
                    files.ForEach(f => f.EntityId = sent.DraftId);
                    if (files.Any() && await FileService.PostCollection(files) == null)
                        Console.WriteLine("Error at save collection files");
                }
                else if (!await QueueDraft(draft, files))
                {
                    Toast.ShowToast(ResourceContainerService.GetString("ErrorWhenSaving"));
                    return;
                }

                // The page is left only after the draft was sent or kept; an error keeps the user
                // and their input on it.
                await NavigationService.PopAsync();
                Toast.ShowToast(ResourceContainerService.GetString("Dispatched_"));
            }
            catch (UnauthorizedAccessException)
            {
                // A refused session sends the user to log in again.
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                // Reset on every exit so the send button can be used again.
                SendingFlash = false;
                ButtonIsEnabled = true;
            }
        }

        /// <summary>
        /// Keeps the draft and its files on the device, the files pointing at the draft, and
        /// starts the resend queue unless it runs already.
        /// </summary>
        private async Task<bool> QueueDraft(Draft draft, List<File> files)
        {
            // If the draft is not stored, the files are not stored either, and the caller shows an
            // error.
            if (await DraftSqlService.SaveDraftLocally(draft) == null)
                return false;

            files.ForEach(f =>
            {
                // Each file gets its own local id and points at the draft's device-made id, the
                // same id stored with the draft.
                f.FileSqlId = Guid.NewGuid();
                f.EntityId = draft.DraftId;
            });
            if (files.Any())
                await FileSqlService.SaveCollectionLocally(files);

            // The queue is started only if it is not already running; a running queue is left as
            // it is.
            if (!Resend.ResendIsRunning)
                Resend.Current.TaskToResendQueue();
            return true;
        }

        /// <summary>
        /// A cancelled camera or gallery gives null and adds nothing.
        /// </summary>
        private async void AddPhoto(Func<Task<byte[]>> takePhoto)
        {
            try
            {
                var bytesImage = await takePhoto();
                if (bytesImage != null)
                    Attaches.Add(ProcessFile(bytesImage, "DraftFile", EntityEnum.Draft.ToString()));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private async void OnOpenFileAttachment()
        {
            // A cancelled picker gives null and adds nothing. A picked file is kept whole as
            // base64, with a MIME type mapped from its path's extension.
            var picked = await CrossFilePicker.Current.PickFile();
            if (picked == null)
                return;

            Attaches.Add(new File
            {
                App = Settings.AppId,
                Name = picked.FileName,
                Detail = "DraftFile",
                Date = DateTime.Now,
                Data = Convert.ToBase64String(picked.DataArray),
                MimeType = MimeUtility.GetMimeMapping(picked.FilePath),
                Entity = EntityEnum.Draft.ToString()
            });
        }

        /// <summary>
        /// Nothing is removed unless the user confirms, and then the file leaves only this list.
        /// </summary>
        private async void OnDeleteAttachment(File file)
        {
            if (file == null)
                return;

            if (await Toast.ShowConfirmDialog(ResourceContainerService.GetString("DeleteFile"),
                    ResourceContainerService.GetString("AreYouSureToDelete_") + file.Name))
            {
                Attaches.Remove(file);
            }
        }
    }
}

/*
 * Drives a screen that composes a follow-up flash report for a flash item chosen elsewhere, lets
 * the user attach photos, and sends the result. The chosen item, planned asset and part arrive by
 * messenger through OpenSelectFlash. Each photo from camera or gallery is wrapped as a File, sent
 * to a caption screen, and added to Files only when that screen replies with "UpdateFile".
 * SendFlash checks permission, selection and description, posts the files and then the report, and
 * stores both in SQLite for resending if either upload fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class SendRerAFlashViewModel : BaseViewModel
    {
        public ICommand GoBackCommand { get; set; }

        bool _buttonIsEnabled = true;
        /// <summary>
        /// True only while a send has got past validation; the finally block in SendFlash reads it
        /// to decide whether to drop the attachments.
        /// </summary>
        bool _sendingFlash;
        FlashItem _selectedFlashItem;
        string _titleName;
        File _file;
        ObservableCollection<Models.File> _files;
        byte[] _bytesImage;
        bool _showAttachmentButtons;
        string _description;
        string _title;

        public SendRerAFlashViewModel()
        {
            GoBackCommand = new RelayCommand(GoBack);
            Files = new ObservableCollection<File>();
            AttachmentTappedCommand = new RelayCommand(OnAttachmentTapped);
            CameraTappedCommand = new RelayCommand(async () => await OnCameraTapped());
            GalleryTappedCommand = new RelayCommand(async () => await OnGalleryTapped());
            ViewImageCommand = new RelayCommand<File>(async (img) => await OnViewImage(img));
            RemovePhotoAttachmentCommand = new RelayCommand<File>(async (img) => await OnRemovePhotoAttachment(img));
            SendFlashCommand = new RelayCommand(SendFlash);

            // Within this class only OpenSelectFlash fills SelectedFlashItem, PlannedAssetId and
            // PartId, and SendFlash returns silently until it has run.
            Context.MessengerService.Subscribe<RerAFlashViewModel, (FlashItem, Guid, Guid)>(this, "SendSelectFlashItem", OpenSelectFlash);
            Context.MessengerService.Subscribe<FileCaptionViewModel, File>(this, "UpdateFile", UpdateFile);
            // Another screen can trigger the same confirm-then-leave flow as the back command; the
            // string payload is ignored.
            Context.MessengerService.Subscribe<string>(this, "GoBackInFlash", (e) => { GoBack(); });
        }

        /// <summary>
        /// Leaves the page only when the user confirms; any failure in the dialog or navigation is
        /// swallowed, so the user stays on the screen.
        /// </summary>
        async void GoBack()
        {
            try
            {
                var answer = await Context.Toast.ShowConfirmDialog(Context.ResourceContainerService.GetString("Back"), Context.ResourceContainerService.GetString("ConfirmExitFromRedaction"));

                if (answer)
                    await Context.NavigationService.PopAsync();
            }
            catch (System.Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// A message with a null sender or a null item is ignored and the previous selection is
        /// kept. For example, ShortName "RER" and Number 12 give the title "RER 12".
        /// </summary>
        void OpenSelectFlash(RerAFlashViewModel arg1, (FlashItem, Guid, Guid) arg2)
        {
            if (arg1 == null)
                return;

            if (arg2.Item1 == null)
                return;

            SelectedFlashItem = arg2.Item1;
            PlannedAssetId = arg2.Item2;
            PartId = arg2.Item3;

            TitleName = SelectedFlashItem.ShortName + " " + SelectedFlashItem.Number;
        }

        /// <summary>
        /// The permission, selection and description checks all return before SendingFlash is set,
        /// so a rejected attempt keeps the attached photos.
        /// </summary>
        async void SendFlash()
        {
            try
            {
                if (!Settings.CanSendRERA)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("PermissionDenied_"));
                    return;
                }

                if (SelectedFlashItem == null)
                    return;

                // Only null or empty text is rejected; a description of spaces passes.
                if (string.IsNullOrEmpty(Description))
                {
                    await Context.Toast.ShowConfirmDialog(Context.ResourceContainerService.GetString("SomeFieldsAreMissing"), Context.ResourceContainerService.GetString("WriteCommentBeforeSending"));
                    return;
                }

                // An empty part id is sent as null rather than Guid.Empty.
                Guid? partId = null;
                if (PartId != Guid.Empty)
                    partId = PartId;

                // The FlashId generated here is also stamped onto every attached file by
                // PostFiles, which links the uploads to this report. ClosedAt is stored in UTC.
                var obj = new Flash
                {
                    SyncId = Guid.NewGuid(),
                    FlashId = Guid.NewGuid(),
                    PlannedAssetId = PlannedAssetId,
                    Observations = Description,
                    FlashTypeId = 8,
                    Title = Title,
                    RelatedRerId = SelectedFlashItem.FlashId,
                    ClosedAt = DateTime.Now.ToUniversalTime(),
                    PartId = partId
                };

                // Set before any upload so the finally block knows a send was attempted, and the
                // disabled button blocks a second tap while the requests run.
                SendingFlash = true;
                ButtonIsEnabled = false;

                // Files go up before the report. A true result means the file upload failed. An
                // empty list counts as success.
                var fileError = await PostFiles(obj.FlashId);
                if (fileError)
                    System.Console.WriteLine("Post file error");

                // An UnauthorizedAccessException from here sends the user to login. Any other
                // exception is reported to App Center and the user stays on the page without a
                // local save, although the attachments are still cleared.
                var response = await Context.FlashService.PostRerA(obj);

                var message = Context.ResourceContainerService.GetString("FlashSent");

                // A null response means the report was not accepted, and a file error that its
                // files were not. It is stored in SQLite with them and the resend queue is started,
                // so the user still leaves the screen as if it had been sent.
                if (response == null || fileError)
                {
                    // Files are stored locally only when their own upload failed. If only the
                    // report was rejected, the report is stored without its files, but HasFile can
                    // still be true.
                    SaveFlashLocally(obj, fileError);
                    TaskToResendQueue();

                    message = Context.ResourceContainerService.GetString("FlashSent");
                }

                // The page is popped before the toast, so the message shows over the previous
                // screen.
                await Context.NavigationService.PopAsync();
                Context.Toast.ShowToast(message);
            }
            catch (UnauthorizedAccessException)
            {
                Context.NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                Crashes.TrackError(e, new Dictionary<string, string>
                {
                    { "SendRerA, User: ", Settings.UserFullName },
                    { "Datetime: ", DateTime.Now.ToString()},
                });
            }
            finally
            {
                // This runs on every exit path, including the early returns above. It re-enables
                // the send button, and drops the attached photos and image bytes once a send was attempted.
                if (SendingFlash)
                {
                    BytesImage = null;
                    Files = new ObservableCollection<File>();
                    GC.Collect();
                }

                SendingFlash = false;
                ButtonIsEnabled = true;
            }
        }

        /// <summary>
        /// Returns true for an error. An empty id, a null service response or any exception count
        /// as errors, and no files at all counts as success. EntityId is written onto the items in
        /// Files themselves, so a later local save keeps the link.
        /// </summary>
        async Task<bool> PostFiles(Guid id)
        {
            try
            {
                if (id == Guid.Empty)
                    return true;

                if (!Files.Any())
                    return false;

                foreach (var file in Files)
                {
                    file.EntityId = id;
                }

                var response = await Context.FileService.PostCollection(Files.ToList());

                if (response == null)
                    System.Console.WriteLine("Error at save collection files");

                return response == null;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                return true;
            }
        }

        /// <summary>
        /// Each local save gets a fresh FlashSqlId. HasFile reflects whether photos are attached,
        /// whatever happened to their upload.
        /// </summary>
        void SaveFlashLocally(Flash flash, bool fileError)
        {
            flash.FlashSqlId = Guid.NewGuid();

            flash.HasFile = Files != null && Files.Any();

            Context.FlashSqlService.SaveFlash(flash);
            if (fileError)
                SaveFileLocally(flash.FlashSqlId);
        }

        /// <summary>
        /// Each file gets its own FileSqlId and points back to the stored report through
        /// FlashSqlId.
        /// </summary>
        void SaveFileLocally(Guid flashSqlId)
        {
            if (Files == null || !Files.Any())
                return;

            foreach (var file in Files)
            {
                file.FileSqlId = Guid.NewGuid();
                file.FlashSqlId = flashSqlId;
                Context.FileSqlService.SaveFile(file);
            }
        }

        /// <summary>
        /// Starts the shared resend queue only when it is not already running, so repeated failures
        /// do not start it twice.
        /// </summary>
        void TaskToResendQueue()
        {
            if (!Data.Resend.ResendIsRunning)
                Data.Resend.Current.TaskToResendQueue();
        }

        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand ViewImageCommand { get; set; }
        public ICommand RemovePhotoAttachmentCommand { get; set; }
        public ICommand SendFlashCommand { get; set; }

        public Guid PlannedAssetId { get; set; }
        public Guid PartId { get; set; }
        /// <summary>
        /// Read from Settings on every access.
        /// </summary>
        public string FlashRera => Settings.ReraColor;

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

        public FlashItem SelectedFlashItem
        {
            get => _selectedFlashItem;
            set => Set(ref _selectedFlashItem, value);
        }

        public string TitleName
        {
            get => _titleName;
            set => Set(ref _titleName, value);
        }

        public File File
        {
            get => _file;
            set => Set(ref _file, value);
        }

        public ObservableCollection<File> Files
        {
            get => _files;
            set => Set(ref _files, value);
        }

        public byte[] BytesImage
        {
            get => _bytesImage;
            set => Set(ref _bytesImage, value);
        }

        /// <summary>
        /// Shows or hides the camera and gallery buttons.
        /// </summary>
        public void OnAttachmentTapped()
        {
            ShowAttachmentButtons = !ShowAttachmentButtons;
        }

        /// <summary>
        /// The captured bytes are kept in BytesImage, which SendFlash clears after a send. A null
        /// result, such as a cancelled capture, adds nothing, and errors are only logged.
        /// </summary>
        public async Task OnCameraTapped()
        {
            try
            {
                BytesImage = await Context.CrossMediaService.TakePhotoAsync("images", 80, Settings.CompressionQuality, "name.png");

                if (BytesImage == null)
                    return;

                ProcessFile(BytesImage);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Unlike the camera path, the picked bytes are not kept on the view model.
        /// </summary>
        public async Task OnGalleryTapped()
        {
            try
            {
                var bytesImage = await Context.CrossMediaService.PickPhotoAsync(80, Settings.CompressionQuality);

                if (bytesImage == null)
                    return;

                ProcessFile(bytesImage);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// The file carries the image twice, as Base64 in Data and as raw bytes. Its name comes
        /// from the current time in the culture's general format. It is not yet in Files;
        /// UpdateFile adds it when the caption screen replies.
        /// </summary>
        void ProcessFile(byte[] bytesImage)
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

            NavigateToFileCaptionPage(File);
        }

        /// <summary>
        /// The file reaches the caption screen only through the "NavigateToFileCaptionPage"
        /// message, not as a navigation argument. Failures are only logged.
        /// </summary>
        void NavigateToFileCaptionPage(File file)
        {
            try
            {
                Context.NavigationService.NavigateTo(AppPages.FileCaptionPage, false, true);
                Context.MessengerService.Send(this, "NavigateToFileCaptionPage", file);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Appends each non-null file the caption screen returns. This is the only place in the
        /// class that adds to Files.
        /// </summary>
        void UpdateFile(FileCaptionViewModel viewModel, File obj)
        {
            try
            {
                if (obj == null)
                    return;

                Files.Add(obj);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
        }

        public async Task OnViewImage(File img)
        {
            if (img == null)
                return;

            await Task.Delay(100);
        }

        /// <summary>
        /// The prompt joins the localized question with the file name. The file is removed from
        /// Files only if the user confirms.
        /// </summary>
        public async Task OnRemovePhotoAttachment(File img)
        {
            if (img == null)
                return;

            await Task.Delay(100);

            var answer = await Context.Toast.ShowConfirmDialog(Context.ResourceContainerService.GetString("DeleteFile"), Context.ResourceContainerService.GetString("AreYouSureToDelete_") + img.Name);
            if (answer)
                Files.Remove(img);
        }

        public bool ShowAttachmentButtons
        {
            get => _showAttachmentButtons;
            set => Set(ref _showAttachmentButtons, value);
        }

        /// <summary>
        /// SendFlash needs this to be non-empty, while Title is sent as it is, even if empty.
        /// </summary>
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
    }
}

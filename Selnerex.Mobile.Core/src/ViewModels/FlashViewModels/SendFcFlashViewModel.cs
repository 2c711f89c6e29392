/*
 * Backs a page where the user answers an existing flash item with a follow-up (Fc) or closing (Cl)
 * flash, writes a description and attaches photos before sending. The selected item, asset id,
 * part id and flash type arrive through the messenger from FcFlashViewModel or ClFlashViewModel.
 * Each photo from camera or gallery is wrapped in a File and handed to the caption page, and only
 * joins Files when that page sends it back through "UpdateFile". SendFlash posts the attachments
 * first under a freshly generated FlashId and then the flash itself. If either post fails, the
 * flash, and the photos when their post failed, are stored on the device and the resend queue is
 * started.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Extensions;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Microsoft.AppCenter.Crashes;
using Device = Xamarin.Forms.Device;
using File = Selnerex.Mobile.Core.Models.File;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class SendFcFlashViewModel : BaseViewModel
    {
        /// <summary>
        /// True only once SendFlash has passed its checks and begun posting; the finally block
        /// reads it to decide whether the attachments are discarded.
        /// </summary>
        private bool _sendingFlash;
        private string _flashColor;
        private string _flashName;
        private FlashTypeEnum _flashTypeEnum;
        private FlashItem _selectedFlashItem;
        private string _titleName;
        private File _file;
        private ObservableCollection<File> _files;
        private byte[] _bytesImage;
        private bool _showAttachmentButtons;
        private string _description;
        private string _title;
        /// <summary>
        /// Starts true so the send button works before any send has been attempted.
        /// </summary>
        private bool _buttonIsEnabled = true;

        public ICommand GoBackCommand { get; set; }

        public SendFcFlashViewModel()
        {
            GoBackCommand = new RelayCommand(GoBack);

            Files = new ObservableCollection<File>();

            AttachmentTappedCommand = new RelayCommand(OnAttachmentTapped);
            CameraTappedCommand = new RelayCommand(async () => await OnCameraTapped());
            GalleryTappedCommand = new RelayCommand(async () => await OnGalleryTapped());
            ViewImageCommand = new RelayCommand<File>(async (img) => await OnViewImage(img));
            RemovePhotoAttachmentCommand = new RelayCommand<File>(async (img) => await OnRemovePhotoAttachment(img));

            SendFlashCommand = new RelayCommand(SendFlash);

            // Both subscriptions use the same message key but different sender types; each goes to
            // its matching overload, and both end in the tuple overload.
            MessengerService.Subscribe<FcFlashViewModel, (FlashItem, Guid, Guid, FlashTypeEnum)>(this, "SendSelectFlashItem", SendSelectedFlash);
            MessengerService.Subscribe<ClFlashViewModel, (FlashItem, Guid, Guid, FlashTypeEnum)>(this, "SendSelectFlashItem", SendSelectedFlash);
            MessengerService.Subscribe<FileCaptionViewModel, File>(this, "UpdateFile", UpdateFile);

            // The "GoBackInFlash" message runs the same confirmation as GoBackCommand, so leaving
            // the page always asks first.
            MessengerService.Subscribe<string>(this, "GoBackInFlash", (e) =>
            {
                GoBack();
            });
        }

        /// <summary>
        /// Pops the page only when the user confirms the dialog; any exception from the dialog or
        /// the navigation is swallowed, so this handler never throws.
        /// </summary>
        private async void GoBack()
        {
            try
            {
                var result = await Toast.ShowConfirmDialog(ResourceContainerService.GetString("Back"), ResourceContainerService.GetString("ConfirmExitFromRedaction"));
                if (result)
                    await NavigationService.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand ViewImageCommand { get; set; }
        public ICommand RemovePhotoAttachmentCommand { get; set; }
        public ICommand SendFlashCommand { get; set; }
        /// <summary>
        /// Filled from items 2 and 3 of the selection tuple; a PartId of Guid.Empty means no part,
        /// and SendFlash turns it into null.
        /// </summary>
        public Guid PlannedAssetId { get; set; }
        public Guid PartId { get; set; }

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

        public string FlashColor
        {
            get => _flashColor;
            set => Set(ref _flashColor, value);
        }

        public string FlashName
        {
            get => _flashName;
            set => Set(ref _flashName, value);
        }

        public FlashTypeEnum FlashType
        {
            get => _flashTypeEnum;
            set => Set(ref _flashTypeEnum, value);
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

        /// <summary>
        /// The permission, selection and description checks all return before SendingFlash is set,
        /// so the finally block keeps Files and the user can fix the input and tap again.
        /// </summary>
        private async void SendFlash()
        {
            try
            {
                if (!Settings.CanSendFC)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
                    return;
                }

                if (SelectedFlashItem == null)
                    return;

                if (string.IsNullOrEmpty(Description))
                {
                    await Toast.ShowConfirmDialog(ResourceContainerService.GetString("SomeFieldsAreMissing"), ResourceContainerService.GetString("WriteCommentBeforeSending"));
                    return;
                }

                // For example, a selection sent with Guid.Empty as its part gives a flash whose
                // PartId is null rather than an empty Guid.
                Guid? partId = PartId != Guid.Empty ? PartId : new Guid?();
                var flash = new Flash
                {
                    SyncId = Guid.NewGuid(),
                    FlashId = Guid.NewGuid(),
                    PlannedAssetId = PlannedAssetId,
                    Observations = Description,
                    Title = Title,
                    PartId = partId
                };

                // The type chooses which fields link back to the selected item: followed fields
                // for Fc, closed fields and a closing time for Cl; any other type returns without
                // sending.
                if (FlashType == FlashTypeEnum.Fc)
                {
                    flash.FlashTypeId = 6;
                    flash.FollowedFlashId = SelectedFlashItem.FlashId;
                    flash.FollowedFlashTypeId = SelectedFlashItem.FlashType;
                }
                else if (FlashType == FlashTypeEnum.Cl)
                {
                    flash.FlashTypeId = 7;
                    flash.ClosedFlashId = SelectedFlashItem.FlashId;
                    // The local current time is converted to UTC before it is stored.
                    flash.ClosedAt = DateTime.Now.ToUniversalTime();
                    flash.ClosedFlashTypeId = SelectedFlashItem.FlashType;
                }
                else
                    return;

                // Set before the first await so the button is disabled while files and flash are
                // posted, which blocks a second send from a double tap.
                SendingFlash = true;
                ButtonIsEnabled = false;

                // Files are posted first and tagged with the FlashId generated here, so they are
                // linked to the flash before the server has returned it.
                var fileError = await PostFiles(flash.FlashId);
                if (fileError)
                    System.Console.WriteLine("Post file error");
                
                Flash newFlash = null;
                if (FlashType == FlashTypeEnum.Fc)
                    newFlash = await FlashService.PostFc(flash);
                else if (FlashType == FlashTypeEnum.Cl)
                    newFlash = await FlashService.PostCl(flash);

                var message = ResourceContainerService.GetString("FlashSent");
                
                // A null result from PostFc or PostCl means the server did not accept the flash,
                // and a file error that it did not accept the photos. The flash is then saved on
                // the device with them and the resend queue is started, and the user still leaves
                // the page.
                if (newFlash == null || fileError)
                {
                    SaveFlashLocally(flash, fileError);
                    TaskToResendQueue();
                    message = ResourceContainerService.GetString("FlashSent");
                }
                
                // The page is popped and the toast shown whether the flash reached the server or
                // was only stored locally.
                await NavigationService.PopAsync();
                Toast.ShowToast(message);
            }
            catch (UnauthorizedAccessException)
            {
                // A session error sends the user to login; because SendingFlash is already true by
                // then, the finally block still drops the attachments.
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                // Reports the error with the user's full name and the local time; the user stays
                // on the page with the button enabled again.
                Crashes.TrackError(e, new Dictionary<string, string>() { { "SendFc, User: ", Settings.UserFullName }, { "Datetime: ", DateTime.Now.ToString() } });
            }
            finally
            {
                // This always runs, including after a successful send or an early return. It
                // re-enables the button, and drops the attachments and image bytes once a send
                // was attempted.
                if (SendingFlash)
                {
                    BytesImage = null;
                    Files = new ObservableCollection<File>();
                }

                SendingFlash = false;
                ButtonIsEnabled = true;

                GC.Collect();
            }
        }

        /// <summary>
        /// Returns true for an error, not for success: an empty id, a null response or any
        /// exception count as errors, while an empty Files list returns false because there is
        /// nothing to send. Each file's EntityId is set in place, so the same objects in Files
        /// carry the flash id if they are later saved locally.
        /// </summary>
        private async Task<bool> PostFiles(Guid id)
        {
            try
            {
                if (id == Guid.Empty)
                    return true;

                if (!Files.Any())
                    return false;

                foreach (var file in Files)
                    file.EntityId = id;
                
                var filesResponse = await FileService.PostCollection(Files.ToList());
                if (filesResponse == null)
                    System.Console.WriteLine("Error at save collection files");

                return filesResponse == null;
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                return true;
            }
        }

        /// <summary>
        /// Gives the flash a new local FlashSqlId. HasFile follows whether Files has items, even
        /// when only the flash post failed; in that case the files were already accepted and are
        /// not stored again, only the flash with HasFile true.
        /// </summary>
        private void SaveFlashLocally(Flash flash, bool fileError)
        {
            flash.FlashSqlId = Guid.NewGuid();
            flash.HasFile = Files != null && Files.Any();
            FlashSqlService.SaveFlash(flash);
            
            if (fileError)
                SaveFileLocally(flash.FlashSqlId);
        }

        /// <summary>
        /// Each stored file gets its own FileSqlId and points to its flash through the shared
        /// FlashSqlId.
        /// </summary>
        private void SaveFileLocally(Guid flashSqlId)
        {
            if (Files == null || !Files.Any())
                return;

            foreach (var file in Files)
            {
                file.FileSqlId = Guid.NewGuid();
                file.FlashSqlId = flashSqlId;
                FileSqlService.SaveFile(file);
            }
        }

        /// <summary>
        /// Starts the queue only when it is not already running, so a second send while it runs
        /// does not start it again.
        /// </summary>
        private void TaskToResendQueue()
        {
            if (!Resend.ResendIsRunning)
                Resend.Current.TaskToResendQueue();
        }

        private void SendSelectedFlash(FcFlashViewModel arg1, (FlashItem, Guid, Guid, FlashTypeEnum) arg2)
        {
            if (arg1 == null)
                return;

            SendSelectedFlash(arg2);
        }

        private void SendSelectedFlash(ClFlashViewModel arg1, (FlashItem, Guid, Guid, FlashTypeEnum) arg2)
        {
            if (arg1 == null)
                return;

            SendSelectedFlash(arg2);
        }

        /// <summary>
        /// Tuple items are, in order, the selected item, planned asset id, part id and flash type.
        /// A null item is ignored, and the previous selection stays. TitleName joins ShortName and
        /// Number with a space, so "AB" and 12 give "AB 12".
        /// </summary>
        private void SendSelectedFlash((FlashItem, Guid, Guid, FlashTypeEnum) arg2)
        {
            if (arg2.Item1 == null)
                return;

            SelectedFlashItem = arg2.Item1;
            PlannedAssetId = arg2.Item2;
            PartId = arg2.Item3;
            FlashType = arg2.Item4;
            TitleName = SelectedFlashItem.ShortName + " " + SelectedFlashItem.Number;
            
            SetFlashType();
        }

        /// <summary>
        /// The name is the enum name in capitals, so Fc gives "FC"; for any other type FlashName
        /// and FlashColor keep their earlier values.
        /// </summary>
        private void SetFlashType()
        {
            if (FlashType == FlashTypeEnum.Fc)
            {
                FlashName = FlashTypeEnum.Fc.ToString().ToUpper();
                FlashColor = Settings.FcColor;
            }

            else if (FlashType == FlashTypeEnum.Cl)
            {
                FlashName = FlashTypeEnum.Cl.ToString().ToUpper();
                FlashColor = Settings.ClColor;
            }
        }

        public void OnAttachmentTapped()
        {
            // Shows or hides the camera and gallery buttons on each tap.
            ShowAttachmentButtons = !ShowAttachmentButtons;
        }

        public async Task OnCameraTapped()
        {
            try
            {
                // A null result means no photo was returned, and nothing changes; errors are only
                // written to the console.
                var bytesImage = await CrossMediaService.TakePhotoAsync("images", 80, Settings.CompressionQuality);
                if (bytesImage == null)
                    return;

                BytesImage = bytesImage;

                ProcessFile(BytesImage);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        public async Task OnGalleryTapped()
        {
            try
            {
                // Same path as the camera: a non-null image is kept in BytesImage and handed to
                // ProcessFile.
                var bytesImage = await CrossMediaService.PickPhotoAsync(80, Settings.CompressionQuality);
                if (bytesImage == null)
                    return;

                BytesImage = bytesImage;

                ProcessFile(BytesImage);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Keeps the image both as Base64 in Data and as raw bytes, and names it after the current
        /// local time in the general "G" format with a .jpg suffix. The file is not added to Files
        /// here.
        /// </summary>
        private void ProcessFile(byte[] bytesImage)
        {
            File = new File
            {
                App = 8,
                Name = $"{DateTime.Now.ToString("G")}.jpg",
                Detail = "FlashFile",
                Date = DateTime.Now,
                Data = Convert.ToBase64String(bytesImage),
                BytesImage = bytesImage,
                MimeType = "image/jpg",
                Entity = $"{EntityEnum.Flash}",
            };

            NavigateToFileCaptionPage(File);
        }

        /// <summary>
        /// Navigation is requested before the file is sent on "NavigateToFileCaptionPage"; failures
        /// are only logged, so the photo is then dropped without notice.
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
                System.Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Appends whatever the caption page sends back; a null file is ignored, and the same file
        /// sent twice appears twice in Files.
        /// </summary>
        private void UpdateFile(FileCaptionViewModel viewModel, File obj)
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
        /// Removes the file only after the user confirms; the dialog text adds the file name to the
        /// question, and removal uses File's own equality to find it in Files.
        /// </summary>
        public async Task OnRemovePhotoAttachment(File img)
        {
            if (img == null)
                return;

            await Task.Delay(100);

            var result = await Toast.ShowConfirmDialog(ResourceContainerService.GetString("DeleteFile"), ResourceContainerService.GetString("AreYouSureToDelete_") + img.Name);
            
            if (result)
                Files.Remove(img);
        }
    }
}

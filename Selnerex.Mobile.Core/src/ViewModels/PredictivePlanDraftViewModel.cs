/*
 * Backs the page where a draft evaluation is written, given attachments and sent, or where an
 * existing draft is shown. Assigning ShiftInspection decides the mode: when DraftInViewMode is
 * set, the draft's evaluation and files are shown. New attachments come from the camera, the
 * gallery or a file picker and are held in Attaches as base64 File objects. They are uploaded only
 * during Send, after the draft itself has been created and has an id. A sent draft is broadcast as
 * "newDraft" for the draft list, and the page is then popped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Microsoft.AppCenter.Crashes;
using MimeMapping;
using Plugin.FilePicker;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class PredictivePlanDraftViewModel : BaseViewModel
    {
        private byte[] _bytesImage;
        public byte[] BytesImage
        {
            get => _bytesImage;
            set => Set(ref _bytesImage, value);
        }

        private bool _showAttachmentButtons;
        public bool ShowAttachmentButtons
        {
            get => _showAttachmentButtons;
            set => Set(ref _showAttachmentButtons, value);
        }

        private File _file;
        public File File
        {
            get => _file;
            set => Set(ref _file, value);
        }

        private ObservableRangeCollection<File> _attaches;
        public ObservableRangeCollection<File> Attaches
        {
            get => _attaches;
            set => Set(ref _attaches, value);
        }

        private string _evaluation;
        public string Evaluation
        {
            get => _evaluation;
            set => Set(ref _evaluation, value);
        }

        private string _title;
        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        private MyShiftInspectionMethodDetail _shiftInspection;
        public MyShiftInspectionMethodDetail ShiftInspection
        {
            get => _shiftInspection;
            // The callback runs OnViewMode, so DraftInViewMode must be settled before
            // ShiftInspection is assigned.
            set => Set(ref _shiftInspection, value, () =>
            {
                OnViewMode(ShiftInspection.DraftInViewMode != null);
            });
        }


        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand SendCommand { get; set; }
        public ICommand DeleteAttachmentCommand { get; set; }
        public ICommand OpenAttachmentCommand { get; set; }
        public ICommand OpenFileAttachmentCommand { get; set; }
        /// <summary>
        /// Starts true so that creation mode has its buttons enabled; Send turns it off while
        /// sending.
        /// </summary>
        private bool _buttonIsEnabled = true;
        public bool ButtonIsEnabled
        {
            get => _buttonIsEnabled;
            set => Set(ref _buttonIsEnabled, value);
        }

        private bool _sendingFlash;
        public bool SendingFlash
        {
            get => _sendingFlash;
            set => Set(ref _sendingFlash, value);
        }

        private bool _isCreationMode;
        public bool IsCreationMode
        {
            get => _isCreationMode;
            set => Set(ref _isCreationMode, value);
        }

        private bool _isLoadingAttachments;
        public bool IsLoadingAttachments
        {
            get => _isLoadingAttachments;
            set => Set(ref _isLoadingAttachments, value);
        }

        public PredictivePlanDraftViewModel()
        {
            Attaches = new ObservableRangeCollection<File>();
            AttachmentTappedCommand = new RelayCommand(OnAttachmentTapped);
            CameraTappedCommand = new RelayCommand(async () =>
            {
                await OnCameraTapped();
            });

            GalleryTappedCommand = new RelayCommand(async () =>
            {
                await OnGalleryTapped();
            });

            DeleteAttachmentCommand = new RelayCommand<File>(OnDeleteAttachFile);
            OpenFileAttachmentCommand = new RelayCommand<object>(OnOpenFileAttachment);
            SendCommand = new RelayCommand(Send);
        }

        /// <summary>
        /// Does nothing in creation mode. In view mode the buttons, the attachment controls and
        /// IsCreationMode are true only when the draft belongs to the signed-in user, so another
        /// user's draft is read-only.
        /// </summary>
        public void OnViewMode(bool viewMode)
        {
            if (!viewMode) { return; }
            ButtonIsEnabled = ShowAttachmentButtons = ShiftInspection.DraftInViewMode.UserId == Settings.UserId;
            IsCreationMode = ButtonIsEnabled;

            Evaluation = ShiftInspection.DraftInViewMode.Evaluation;
            IsLoadingAttachments = true;
            // Attachments are filled after short delays on background tasks, and
            // IsLoadingAttachments stays true until AddAttaches finishes. Nothing awaits this
            // chain.
            Task.Run(async () => { await Task.Delay(250); }).ContinueWith(a =>
                {
                    Task.Run(AddAttaches);
                });
        }

        public async Task AddAttaches()
        {
            await Task.Delay(10);
            // Replaces the collection with the draft's own Files rather than adding to it.
            Attaches = new ObservableRangeCollection<File>(ShiftInspection.DraftInViewMode.Files);
            IsLoadingAttachments = false;
        }

        /// <summary>
        /// Checks, in order, the send permission, that ShiftInspection is present and that the
        /// evaluation is not empty. Each check stops early, and the first and last show a toast.
        /// </summary>
        private async void Send()
        {
            try
            {
                if (!Settings.ApplicationFunctionSendDraft)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("PermissionDenied_"));
                    return;
                }

                if (ShiftInspection == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(Evaluation))
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("YouMustWriteAnEvaluationBeforeSubmitting"));
                    return;
                }

                // These flags are reset in finally, so every exit after this point re-enables the
                // button, errors included.
                SendingFlash = true;
                ButtonIsEnabled = false;
                // The timestamp is stored in UTC, and each send gets a new SyncId.
                var draft = new Draft
                {
                    DateTime = DateTime.Now.ToUniversalTime(),
                    PartId = ShiftInspection.AssetId,
                    SyncId = Guid.NewGuid(),
                    PlannedAssetId = ShiftInspection.PlannedAssetId,
                    InspectionMethodId = ShiftInspection.InspectionMethod.InspectionMethodId,
                    Evaluation = Evaluation
                };
                var result = await Context.DraftService.SendDraft(draft);

                // A null result means the draft was not created, so no files are uploaded and the
                // page stays open.
                if (result == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SendFailed"));
                    return;
                }

                // PostFiles returns false when there were no attachments or the upload succeeded,
                // and the draft then carries Attaches. For example, two photos uploaded
                // successfully replace Attaches with the two returned files, PostFiles returns
                // false, and result.Files lists those two.
                if (!await PostFiles(result.DraftId))
                {
                    result.Files = new List<File>(Attaches);
                }

                // Picked up by PredictivePlanDraftListViewModel, which appends the draft to its
                // list.
                Context.MessengerService.Send<string, Draft>("newDraft", "newDraft", result);
                await Context.NavigationService.PopAsync();
                Context.Toast.ShowToast(Context.ResourceContainerService.GetString("Dispatched_"));

            }
            catch (UnauthorizedAccessException e)
            {
                Context.NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Errors other than authorization are written to the console and reported to App
                // Center Crashes with the user's name and the local time.
                Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    {"Send Draft, User: ", Settings.UserFullName},
                    {"Datetime: ", DateTime.Now.ToString()}
                });
            }
            finally
            {
                SendingFlash = false;
                ButtonIsEnabled = true;
            }
        }

        /// <summary>
        /// Uploads all attachments against the new draft id. Returns true when the id is empty, the
        /// upload returned null or an exception was thrown. Returns false when there was nothing to
        /// upload or the upload succeeded.
        /// </summary>
        private async Task<bool> PostFiles(Guid id)
        {
            try
            {
                if (id == Guid.Empty)
                {
                    return true;
                }

                if (!Attaches.Any())
                {
                    return false;
                }

                // Each file is linked to the draft before the batch post.
                foreach (var file in Attaches)
                {
                    file.EntityId = id;
                }

                var result = await Context.FileService.PostCollection(Attaches.ToList());
                if (result == null)
                {
                    Console.WriteLine("Error at save collection files");
                }
                else
                {
                    // Swaps in the files returned by the service in a single range replace.
                    Attaches.ReplaceRange(result);
                }

                return result == null;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return true;
            }
        }

        public void OnAttachmentTapped()
        {
            ShowAttachmentButtons = !ShowAttachmentButtons;
        }

        public async Task OnCameraTapped()
        {
            try
            {
                // A null result, such as a cancelled capture, leaves Attaches unchanged.
                var bytesImage = await Context.CrossMediaService.TakePhotoAsync("images", 80,
                Settings.CompressionQuality, "name.png");
                if (bytesImage == null) return;

                BytesImage = bytesImage;
                ProcessFile(BytesImage);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        public async Task OnGalleryTapped()
        {
            try
            {
                var bytesImage = await Context.CrossMediaService.PickPhotoAsync(80, Settings.CompressionQuality);
                if (bytesImage == null)
                {
                    return;
                }

                BytesImage = bytesImage;
                ProcessFile(BytesImage);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Wraps a captured image as a pending File. Its name is the current local time in general
        /// format plus .jpg, its data is base64-encoded, and it is tagged as a Draft entity. It is
        /// only added to Attaches here; the upload happens in PostFiles.
        /// </summary>
        private void ProcessFile(byte[] bytesImage)
        {
            File = new File()
            {
                App = 8,
                Name = DateTime.Now.ToString("G") + ".jpg",
                Detail = "DraftFile", Date = DateTime.Now,
                Data = Convert.ToBase64String(bytesImage),
                MimeType = "image/jpg",
                Entity = EntityEnum.Draft.ToString()
            };

            Attaches.Add(File);
        }

        /// <summary>
        /// Removal is local only and happens after the user confirms in a dialog that names the
        /// file.
        /// </summary>
        private async void OnDeleteAttachFile(File toDelete)
        {
            if (toDelete == null || Attaches == null)
            {
                return;
            }

            var result = await Context.Toast.ShowConfirmDialog(
                Context.ResourceContainerService.GetString("DeleteFile"),
                Context.ResourceContainerService.GetString("AreYouSureToDelete_") + toDelete.Name);

            if (!result)
            {
                return;
            }

            Attaches.Remove(toDelete);
        }

        /// <summary>
        /// The file comes from the platform picker, and a cancelled pick adds nothing. Here the
        /// MIME type is derived from the picked path by MimeMapping, while camera and gallery
        /// images are tagged image/jpg.
        /// </summary>
        private async void OnOpenFileAttachment(object file)
        {
            var resultFile = await CrossFilePicker.Current.PickFile();
            if (resultFile == null)
            {
                return;
            }

            File = new File()
            {
                App = 8,
                Name = resultFile.FileName,
                Detail = "DraftFile",
                Date = DateTime.Now,
                Data = Convert.ToBase64String(resultFile.DataArray),
                MimeType = MimeUtility.GetMimeMapping(resultFile.FilePath),
                Entity = EntityEnum.Draft.ToString()
            };

            Attaches.Add(File);
        }
    }
}

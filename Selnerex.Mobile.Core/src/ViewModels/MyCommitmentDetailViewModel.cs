/*
 * Shows one commitment and lets the user add notes and attach camera photos, gallery images or
 * picked files before sending. The commitment arrives through the "SendingCommitmentAtDetail"
 * message, which also starts a fresh attachment list; Attaches stays null until then. Send posts
 * the notes with AddCommitmentNote, uploads the attachments tagged with the returned commitment id
 * through PostFiles, and then closes the page. SendingCommitment drives the loading overlay and,
 * through ButtonIsEnabled, disables the send button while a send is running.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using MimeMapping;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class MyCommitmentDetailViewModel : BaseViewModel
    {
        private File _file;
        private ObservableRangeCollection<File> _attaches;
        private byte[] _bytesImage;
        private bool _showAttachmentButtons;
        private bool _sendingCommitment;
        private string _notes;
        private CommitmentModel _commitment;
        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand OpenFileAttachmentCommand { get; set; }
        public ICommand SendCommand { get; set; }
        public ICommand DeleteAttachmentCommand { get; set; }
        public MyCommitmentDetailViewModel()
        {
            AttachmentTappedCommand = new RelayCommand(OnAttachmentTapped);
            CameraTappedCommand = new RelayCommand(async () => { await OnCameraTapped(); });
            GalleryTappedCommand = new RelayCommand(async () => { await OnGalleryTapped(); });
            OpenFileAttachmentCommand = new RelayCommand<object>(OnOpenFileAttachment);
            SendCommand = new RelayCommand(Send);
            DeleteAttachmentCommand = new RelayCommand<File>(OnDeleteAttachFile);

            Context.MessengerService.Subscribe<CommitmentModel>(this, "SendingCommitmentAtDetail", (sender) =>
            {
                // A null payload is ignored, keeping the current commitment and attachments.
                if (sender == null) return;
                Commitment = sender;
                // Each new commitment replaces the list, so attachments chosen for an earlier one
                // never carry over.
                Attaches = new ObservableRangeCollection<File>();
            });
        }

        private async void Send()
        {
            try
            {
                if (Commitment == null) return;

                // With neither notes nor attachments, the dialog only informs, and sending stops
                // whatever the user answers.
                if (string.IsNullOrEmpty(Notes) && (!Attaches.Any()))
                {
                    await Context.Toast.ShowConfirmDialog("Ups!", Context.ResourceContainerService.GetString("NoWriteNotesOrFiles"));
                    return;
                }

                // With attachments but no notes, sending goes on only if the user confirms.
                if (string.IsNullOrEmpty(Notes) && await Context.Toast.ShowConfirmDialog("Ups!", Context.ResourceContainerService.GetString("NoWriteNotesSendAnyway")) == false)
                {
                    return;
                }
                SendingCommitment = true;
                Context.Toast.Loading(SendingCommitment);
                // The notes are copied into the commitment just before posting, so the request
                // carries the current text.
                Commitment.Note = Notes;
                var postedCommitment = await Context.MeetingsService.AddCommitmentNote(Settings.Version, Commitment.CommitmentId, Commitment);

                // On failure the page stays open, keeping the notes and attachments for another
                // try.
                if (postedCommitment == null)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SendFailed"));
                    return;
                }

                // PostFiles returns true on failure, so this toast appears only when the upload
                // went wrong. The page is popped in either case.
                if (await PostFiles(postedCommitment.CommitmentId))
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("ErrorWhenSaving"));
                }

                await Context.NavigationService.PopAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                SendingCommitment = false;
                Context.Toast.Loading(SendingCommitment);
            }
        }

        /// <summary>
        /// Returns true for failure and false for success. An empty id, a null upload result or an
        /// exception give true. An empty attachment list gives false, because there is nothing to
        /// upload.
        /// </summary>
        private async Task<bool> PostFiles(Guid id)
        {
            try
            {
                if (id == Guid.Empty) return true;
                if (!Attaches.Any()) return false;
                foreach (var item in Attaches)
                {
                    // Every attachment is linked to the posted commitment before the whole list is
                    // uploaded in one call.
                    item.EntityId = id;
                }

                var postedFiles = await Context.FileService.PostCollection(Attaches.ToList());
                if (postedFiles == null)
                {
                    Console.WriteLine("Error at save collection files");
                }

                return postedFiles == null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                return true;
            }
        }

        public async Task OnCameraTapped()
        {
            try
            {
                var image = await Context.CrossMediaService.TakePhotoAsync("images", 80, Settings.CompressionQuality, "name.png");
                // A null result means no photo was taken, and nothing is added.
                if (image == null) return;
                BytesImage = image;
                // The bytes are wrapped as a File tagged with the Commitment entity type, kept in
                // File and appended to Attaches.
                File = ProcessFile(BytesImage, "CommitmentFile", EntityEnum.Commitment.ToString());
                Attaches.Add(File);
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
                // Same flow as OnCameraTapped, starting from an existing gallery photo instead of
                // a new one.
                var image = await Context.CrossMediaService.PickPhotoAsync(80, Settings.CompressionQuality);
                if (image == null) return;
                BytesImage = image;
                File = ProcessFile(BytesImage, "CommitmentFile", EntityEnum.Commitment.ToString());
                Attaches.Add(File);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private async void OnOpenFileAttachment(object file)
        {
            // The command parameter is not used; the document comes from the file picker.
            var docFile = await CrossFilePicker.Current.PickFile();
            if (docFile == null) return;
            // The MIME type is looked up from the picked file's path; for example, a path ending
            // in .pdf maps to application/pdf.
            File = ProcessFile(docFile.DataArray, "CommitmentFile", EntityEnum.Commitment.ToString(), MimeUtility.GetMimeMapping(docFile.FilePath));
            Attaches.Add(File);
        }

        public File File
        {
            get => _file;
            set => Set(ref _file, value);
        }

        public ObservableRangeCollection<File> Attaches
        {
            get => _attaches;
            set => Set(ref _attaches, value);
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

        public void OnAttachmentTapped()
        {
            ShowAttachmentButtons = !ShowAttachmentButtons;
        }

        private async void OnDeleteAttachFile(File toDelete)
        {
            if (toDelete == null || Attaches == null)
            {
                return;
            }

            // The prompt appends the file's name, and the file is removed only when the user
            // confirms.
            if (await Context.Toast.ShowConfirmDialog(Context.ResourceContainerService.GetString("DeleteFile"), Context.ResourceContainerService.GetString("AreYouSureToDelete_") + " " + toDelete.Name) == false)
            {
                return;
            }

            Attaches.Remove(toDelete);
        }

        private void OnOpenAttachment(File file)
        {
            _ = file.IsImage;
        }

        public bool SendingCommitment
        {
            get => _sendingCommitment;
            // The callback raises ButtonIsEnabled whenever SendingCommitment changes, so the
            // button is disabled for the whole send.
            set => Set(ref _sendingCommitment, value, () => OnPropertyChanged(nameof(ButtonIsEnabled)));
        }

        public bool ButtonIsEnabled => !SendingCommitment;

        public string Notes
        {
            get => _notes;
            set => Set(ref _notes, value);
        }

        public CommitmentModel Commitment
        {
            get => _commitment;
            set => Set(ref _commitment, value);
        }
    }
}

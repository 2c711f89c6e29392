/*
 * Builds and sends a flash that follows up (FC) or closes (CL) an SLA. SetSla fixes the SLA and
 * the choice and resets the form. Photos from the camera or gallery are turned into files and sent
 * to the caption page, and the captioned files come back into Files through the "UpdateFile"
 * subscription. SendFlash checks the form, uploads the files with the flash id as their entity,
 * posts the flash, and stores on the device whatever the server did not accept.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// Keeps an SLA open with a follow-up (FC) or closes it (CL): observations and photos, then
    /// the flash is posted. The SLA detail sets the SLA and the choice through SetSla before it
    /// opens the page. Photos go through the caption page ("NavigateToFileCaptionPage") and come
    /// back through "UpdateFile".
    /// </summary>
    public class SLACloseOrKeepViewModel : BaseViewModel
    {
        private string _title;
        private string _observations;
        private bool _showAttachmentButtons;
        /// <summary>
        /// Starts true, so the send button works before the first send.
        /// </summary>
        private bool _buttonIsEnabled = true;
        private bool _sendingFlash;

        public SLACloseOrKeepViewModel()
        {
            Files = new ObservableCollection<File>();
            AttachmentTappedCommand = new RelayCommand(() => ShowAttachmentButtons = !ShowAttachmentButtons);
            // Camera and gallery pass the same size and quality arguments and both end in
            // AddPhoto.
            CameraTappedCommand = new RelayCommand(async () => AddPhoto(await CrossMediaService.TakePhotoAsync("images", 80, Settings.CompressionQuality)));
            GalleryTappedCommand = new RelayCommand(async () => AddPhoto(await CrossMediaService.PickPhotoAsync(80, Settings.CompressionQuality)));
            RemovePhotoAttachmentCommand = new RelayCommand<File>(file => Files.Remove(file));
            SendFlashCommand = new RelayCommand(async () => await SendFlash());
            // Only files sent by a FileCaptionViewModel are taken, and one already in Files is not
            // added again, so a file captioned a second time does not duplicate.
            MessengerService.Subscribe<FileCaptionViewModel, File>(this, "UpdateFile", (sender, file) =>
            {
                if (file != null && !Files.Contains(file))
                    Files.Add(file);
            });
        }

        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand RemovePhotoAttachmentCommand { get; set; }
        public ICommand SendFlashCommand { get; set; }

        public SlaNotificationItem Sla { get; private set; }
        public FlashTypeEnum FlashType { get; private set; }
        public ObservableCollection<File> Files { get; }

        public string Title
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public string Observations
        {
            get => _observations;
            set => Set(ref _observations, value);
        }

        public bool ShowAttachmentButtons
        {
            get => _showAttachmentButtons;
            set => Set(ref _showAttachmentButtons, value);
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

        /// <summary>
        /// Starts a new FC (keep) or CL (close) of the SLA; what was typed before is cleared.
        /// </summary>
        public void SetSla(SlaNotificationItem sla, FlashTypeEnum flashType)
        {
            Sla = sla;
            FlashType = flashType;
            // For example, an SLA numbered 42 with FlashTypeEnum.Cl gives the title "CL 42"; with
            // a null SLA, the title is the type alone followed by a space.
            Title = $"{flashType.ToString().ToUpper()} {sla?.Number}";
            Observations = string.Empty;
            Files.Clear();
        }

        private void AddPhoto(byte[] bytes)
        {
            // Null means the user cancelled.
            if (bytes == null)
                return;

            // The file is built from the bytes with the flash entity name, then handed to the
            // caption page by message; navigation is not awaited before the message is sent.
            var file = ProcessFile(bytes, "FlashFile", EntityEnum.Flash.ToString());
            NavigationService.NavigateTo(AppPages.FileCaptionPage, false, true);
            MessengerService.Send(this, "NavigateToFileCaptionPage", file);
        }

        /// <summary>
        /// Posts the photos and then the FC or CL flash; a flash the server did not take is kept on
        /// the device for the resend queue, as the other flash pages do.
        /// </summary>
        private async Task SendFlash()
        {
            // A missing SLA, or a send in progress, makes the tap do nothing.
            if (Sla == null || SendingFlash)
                return;

            if (string.IsNullOrEmpty(Observations))
            {
                await Toast.ShowConfirmDialog(ResourceContainerService.GetString("SomeFieldsAreMissing"), ResourceContainerService.GetString("WriteCommentBeforeSending"));
                return;
            }

            // Every send gets a new SyncId and FlashId; an SLA without a planned asset gives
            // Guid.Empty.
            var flash = new Flash
            {
                SyncId = Guid.NewGuid(),
                FlashId = Guid.NewGuid(),
                PlannedAssetId = Sla.PlannedAssetId ?? Guid.Empty,
                PartId = Sla.PartId,
                Title = Sla.Title,
                Observations = Observations,
                HasFile = Files.Any()
            };
            // Any type other than CL is sent as FC, and a close records the time in UTC.
            if (FlashType == FlashTypeEnum.Cl)
            {
                flash.FlashTypeId = (int)FlashTypeEnum.Cl;
                flash.ClosedFlashId = Sla.FlashId;
                flash.ClosedFlashTypeId = (int)FlashTypeEnum.Sla;
                flash.ClosedAt = DateTime.Now.ToUniversalTime();
            }
            else
            {
                flash.FlashTypeId = (int)FlashTypeEnum.Fc;
                flash.FollowedFlashId = Sla.FlashId;
                flash.FollowedFlashTypeId = (int)FlashTypeEnum.Sla;
            }

            SendingFlash = true;
            ButtonIsEnabled = false;
            try
            {
                // Each file carries the new flash's id, so the upload is tied to this flash.
                foreach (var file in Files)
                    file.EntityId = flash.FlashId;
                // With no files this counts as sent without calling the server; otherwise a null
                // answer marks the upload as failed.
                var filesSent = !Files.Any() || await FileService.PostCollection(Files.ToList()) != null;

                var sent = FlashType == FlashTypeEnum.Cl ? await FlashService.PostCl(flash) : await FlashService.PostFc(flash);
                // A null answer means the flash was not taken, so it is saved with a new local id.
                // The files are saved with that id only when their upload also failed, and then
                // the resend queue is started unless it is already running.
                if (sent == null)
                {
                    flash.FlashSqlId = Guid.NewGuid();
                    await FlashSqlService.SaveFlash(flash);
                    if (!filesSent)
                    {
                        foreach (var file in Files)
                        {
                            file.FileSqlId = Guid.NewGuid();
                            file.FlashSqlId = flash.FlashSqlId;
                            await FileSqlService.SaveFile(file);
                        }
                    }
                    if (!Data.Resend.ResendIsRunning)
                        Data.Resend.Current.TaskToResendQueue();
                }

                // The page closes with the sent toast whether the flash was posted or queued on
                // the device.
                await NavigationService.PopAsync();
                Toast.ShowToast(ResourceContainerService.GetString("FlashSent"));
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                // An exception leaves the page open with what was typed, and the finally block
                // enables the button again.
                Console.WriteLine(e);
            }
            finally
            {
                SendingFlash = false;
                ButtonIsEnabled = true;
            }
        }
    }
}

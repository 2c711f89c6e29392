/*
 * Shows the FlashItem assigned from outside. Appearing fetches the flash's attached files each
 * time it is called. DownloadFlashCommand fetches the flash PDF as base64 text, saves it to a file
 * named from the flash's short name and number, and opens that file. Both share LoadingFile as
 * their busy flag, and a download does not start while it is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// One flash of the tracking: its texts, its attached files and its PDF.
    /// </summary>
    public class TrackingPlanDetailViewModel : BaseViewModel
    {
        private FlashItem _flashItem;
        private ObservableCollection<File> _files;
        private bool _loadingFile;

        public ICommand DownloadFlashCommand { get; set; }

        public TrackingPlanDetailViewModel()
        {
            Files = new ObservableCollection<File>();
            DownloadFlashCommand = new RelayCommand(DownloadFlash);
        }

        public FlashItem FlashItem
        {
            get => _flashItem;
            set => Set(ref _flashItem, value);
        }

        public ObservableCollection<File> Files
        {
            get => _files;
            set => Set(ref _files, value);
        }

        public bool LoadingFile
        {
            get => _loadingFile;
            set => Set(ref _loadingFile, value);
        }

        /// <summary>
        /// Loads the files of FlashItem, dropping those of the flash shown before.
        /// </summary>
        public async void Appearing()
        {
            try
            {
                // Files are cleared before the null check, so with no flash set no files from an
                // earlier flash are shown.
                Files = new ObservableCollection<File>();
                if (FlashItem == null)
                {
                    return;
                }

                LoadingFile = true;
                // Files are looked up by flash id, the entity type name taken from
                // EntityEnum.Flash, and the app id.
                var files = await FileService.GetFileByEntityId(FlashItem.FlashId, EntityEnum.Flash.ToString(), Settings.AppId);
                if (files != null)
                {
                    // A null reply leaves the empty collection set above.
                    Files = new ObservableCollection<File>(files);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // Unauthorized sends the user to login. Other errors are only logged, and the file
                // list stays empty.
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                LoadingFile = false;
            }
        }

        private async void DownloadFlash()
        {
            try
            {
                // A download is refused while LoadingFile is set, so a second tap during a
                // download or during the file load does nothing.
                if (FlashItem == null || LoadingFile)
                {
                    return;
                }

                LoadingFile = true;
                var pdf = await FlashService.GetFlashPDF(FlashItem.FlashId, FlashItem.FlashType);
                if (pdf == null)
                {
                    // A null reply ends quietly, and the finally block still clears LoadingFile.
                    return;
                }

                // For example, ShortName "FL" and Number 12 give "FL_12.pdf".
                var fileName = $"{FlashItem.ShortName}_{FlashItem.Number}.pdf";
                // Text that is not valid base64 makes FromBase64String throw a FormatException,
                // which the general catch logs.
                await FileHelper.SaveLocally(fileName, Convert.FromBase64String(pdf.Data));
                FileHelper.OpenFile(fileName);
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                LoadingFile = false;
            }
        }
    }
}

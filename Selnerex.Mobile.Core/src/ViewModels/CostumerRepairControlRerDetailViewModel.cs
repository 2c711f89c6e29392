/*
 * Shows one RER flight record. Assigning SelectedRer triggers LoadData through the Set callback,
 * which fetches the files attached to the record's flash. DownloadCommand fetches the flash PDF,
 * saves it locally and opens it. LoadingFiles and DownloadPdf each act as a busy flag that stops a
 * second concurrent run and is cleared in a finally block.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class CostumerRepairControlRerDetailViewModel : BaseViewModel
    {
        private RERFlightInformationModel _selectedRer;
        private ObservableCollection<Models.File> _files;
        private bool _downloadPdf;
        private bool _loadingFiles;
        private bool _hasFiles;

        public ICommand DownloadCommand { get; set; }

        public CostumerRepairControlRerDetailViewModel()
        {
            DownloadPdf = false;
            LoadingFiles = false;
            HasFiles = false;
            Files = new ObservableCollection<Models.File>();
            DownloadCommand = new RelayCommand(OnDownloadPdf);
        }

        /// <summary>
        /// A selection made while an earlier load is still running is skipped, because LoadingFiles
        /// is still true. HasFiles is false for a null or empty result, and on null Files keeps its
        /// previous contents. Exceptions are swallowed.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                if (SelectedRer == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("IssueWithSelectedRER"));
                    return;
                }

                if (LoadingFiles)
                    return;

                LoadingFiles = true;

                // Queries by FlashId, using the entity name from EntityEnum.Flash.ToString() and
                // the fixed argument 8.
                var files = await FileService.GetFileByEntityId(SelectedRer.FlashId, EntityEnum.Flash.ToString(), 8);
                HasFiles = files != null && files.Any();

                if (files == null)
                    return;

                Files = new ObservableCollection<Models.File>(files);
            }
            catch (Exception)
            {
            }
            finally
            {
                LoadingFiles = false;
            }
        }

        /// <summary>
        /// Toast.Loading receives the flag each time it changes, and the finally block passes false
        /// on every exit, including a null PDF.
        /// </summary>
        private async void OnDownloadPdf()
        {
            try
            {
                if (SelectedRer == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("IssueWithSelectedRER"));
                    return;
                }

                if (DownloadPdf)
                    return;

                DownloadPdf = true;
                Toast.Loading(DownloadPdf);

                var pdf = await FlashService.GetFlashPDF(SelectedRer.FlashId, 1).ConfigureAwait(true);
                if (pdf == null)
                    return;

                // The PDF data arrives base64-encoded and is saved under the part name; for
                // example, PartName "Valve" gives "Valve.pdf", which is then opened by that same
                // name.
                var fileName = $"{SelectedRer.PartName}.{"pdf"}";
                await FileHelper.SaveLocally(fileName, Convert.FromBase64String(pdf.Data));
                FileHelper.OpenFile(fileName);
            }
            catch (Exception)
            {
            }
            finally
            {
                DownloadPdf = false;
                Toast.Loading(DownloadPdf);
            }
        }

        public RERFlightInformationModel SelectedRer
        {
            get => _selectedRer;
            // Passes LoadData as the changed callback to Set, so a new selection starts the file
            // load.
            set => Set(ref _selectedRer, value, changed: LoadData);
        }

        public ObservableCollection<Models.File> Files
        {
            get => _files;
            set => Set(ref _files, value);
        }

        public bool DownloadPdf
        {
            get => _downloadPdf;
            set => Set(ref _downloadPdf, value);
        }

        public bool LoadingFiles
        {
            get => _loadingFiles;
            set => Set(ref _loadingFiles, value);
        }

        public bool HasFiles
        {
            get => _hasFiles;
            set => Set(ref _hasFiles, value);
        }
    }
}

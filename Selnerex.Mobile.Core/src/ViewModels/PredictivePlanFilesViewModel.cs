/*
 * Lists the files stored for the asset of ShiftInspection under the Flash entity type and the
 * current app id. The public ShiftInspection field must be set before LoadFiles is called; when it
 * is null the list ends up empty. NoAttachments is recomputed after each load so the view can show
 * an empty state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class PredictivePlanFilesViewModel : BaseViewModel
    {
        public MyShiftInspectionMethodDetail ShiftInspection;

        private ObservableCollection<File> _attachments;
        public ObservableCollection<File> Attachments
        {
            get => _attachments;
            set => Set(ref _attachments, value);
        }

        private File _selectedAttachment;
        public File SelectedAttachment
        {
            get => _selectedAttachment;
            set => Set(ref _selectedAttachment, value);
        }

        private bool _noAttachments;

        public bool NoAttachments
        {
            get => _noAttachments;
            set => Set(ref _noAttachments, value);
        }

        public PredictivePlanFilesViewModel()
        {
            Attachments = new ObservableCollection<File>();
        }

        public async Task LoadFiles()
        {
            try
            {
                // A call made while IsBusy is true returns at once without fetching.
                if (IsBusy) { return; }
                IsBusy = true;
                NoAttachments = false;
                // Emptied before fetching, so a null result or an error leaves no stale files.
                Attachments.Clear();
                if (ShiftInspection == null)
                {
                    return;
                }

                var files =
                    await Context.FileService.GetFileByEntityId(ShiftInspection.AssetId, EntityEnum.Flash.ToString(),
                        Settings.AppId);
                if (files == null)
                {
                    return;
                }

                Attachments = new ObservableCollection<File>(files);
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
            }
            finally
            {
                // Runs on the early returns as well, including a missing ShiftInspection and a
                // null result. IsBusy is cleared and NoAttachments reflects the final list on
                // those paths too.
                IsBusy = false;
                NoAttachments = !Attachments.Any();
            }
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using Xamarin.Essentials;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// Attachments of one planned activity (a part) of the predictive control plan: its inspection
    /// methods that have attachments, picked in InspectionMethodsPopupPage, and the files of the
    /// picked method. Shared by PredictiveControlPlanDetailPage and the popup.
    /// </summary>
    public class PredictiveControlPlanDetailViewModel : BaseViewModel
    {
        private PlannedActivity _selectedPlannedActivity;
        private ObservableCollection<InspectionMethod> _methods;
        private InspectionMethod _selectedMethod;
        private ObservableCollection<File> _files;
        private File _selectedFile;

        public ICommand OnTapPickerCommand { get; set; }
        public ICommand SelectedMethodCommand { get; set; }
        public ICommand SelectedFileCommand { get; set; }

        public PredictiveControlPlanDetailViewModel()
        {
            Methods = new ObservableCollection<InspectionMethod>();
            Files = new ObservableCollection<File>();
            OnTapPickerCommand = new RelayCommand(async () => await Context.NavigationService.OpenModal(AppPages.InspectionMethodsPopupPage));
            SelectedMethodCommand = new RelayCommand(async () => await Context.NavigationService.CloseModal());
            SelectedFileCommand = new RelayCommand(OpenSelectedFile);
        }

        /// <summary>
        /// A new activity lists its methods with attachments and shows the files of the first one.
        /// </summary>
        public PlannedActivity SelectedPlannedActivity
        {
            get => _selectedPlannedActivity;
            set => Set(ref _selectedPlannedActivity, value, () =>
            {
                Methods = new ObservableCollection<InspectionMethod>(value?.Methods?.Where(m => m.HasAttachmends) ?? Enumerable.Empty<InspectionMethod>());
                _selectedMethod = null;
                SelectedMethod = Methods.FirstOrDefault();
                if (SelectedMethod == null)
                    Files = new ObservableCollection<File>();
            });
        }

        public ObservableCollection<InspectionMethod> Methods
        {
            get => _methods;
            set => Set(ref _methods, value);
        }

        /// <summary>
        /// Null (a cleared selection in the popup) keeps the method shown.
        /// </summary>
        public InspectionMethod SelectedMethod
        {
            get => _selectedMethod;
            set
            {
                if (value == null || value == _selectedMethod)
                    return;
                Set(ref _selectedMethod, value);
                _ = LoadFiles();
            }
        }

        public ObservableCollection<File> Files
        {
            get => _files;
            set => Set(ref _files, value);
        }

        public File SelectedFile
        {
            get => _selectedFile;
            set => Set(ref _selectedFile, value);
        }

        /// <summary>
        /// The plan names methods by type only, so the planned asset method of this part and type is
        /// looked up in the selected project first; its attachments are then read from the server.
        /// </summary>
        private async Task LoadFiles()
        {
            var method = SelectedMethod;
            try
            {
                IsBusy = true;
                Files = new ObservableCollection<File>();
                var plannedMethods = await Context.PlannedAssetMethodService.GetByAssetIdProjectId(SelectedPlannedActivity.AssetId, Settings.ProjectSelected);
                var plannedMethod = plannedMethods?.FirstOrDefault(m => m.InspectionMethodId == method.InspectionMethodId);
                if (plannedMethod == null)
                    return;

                var files = await Context.InspectionPlanService.GetPlannedAssetMethodAttachments(plannedMethod.PlannedAssetMethodId);
                if (files != null && method == SelectedMethod)
                    Files = new ObservableCollection<File>(files);
            }
            catch (UnauthorizedAccessException)
            {
                Context.NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
                // ignored: the list stays empty
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async void OpenSelectedFile()
        {
            var file = SelectedFile;
            if (file == null)
                return;
            SelectedFile = null;
            if (!string.IsNullOrEmpty(file.Url))
                await Launcher.OpenAsync(new Uri(file.Url));
        }
    }
}

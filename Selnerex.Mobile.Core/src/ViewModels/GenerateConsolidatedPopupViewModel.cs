using System;
using System.Collections.Generic;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// Popup of the consolidated screen: the user ticks RER, SLA and/or GI and downloads the
    /// consolidated report (PDF) of the equipment for those flash types. The equipment carries the
    /// project chosen on the consolidated screen in its ProjectId.
    /// </summary>
    public class GenerateConsolidatedPopupViewModel : BaseViewModel
    {
        private readonly PlannedAsset _equipment;
        private bool _rerIsSelected;
        private bool _slaIsSelected;
        private bool _giIsSelected;
        private string _rerBackgroundColor;
        private string _slaBackgroundColor;
        private string _giBackgroundColor;
        private string _rerTextColor;
        private string _slaTextColor;
        private string _giTextColor;
        private bool _loadingDownload;
        private bool _buttonIsEnabled = true;
        private string _slaColor = "#FAD310";
        private string _rerColor = "#E91F1F";
        private string _giColor = "#276266";
        private string _unColor = "White";
        private string _grayColor = "Gray";

        public ICommand RerSelectedCommand { get; set; }
        public ICommand SlaSelectedCommand { get; set; }
        public ICommand GiSelectedCommand { get; set; }
        public ICommand DownloadCommand { get; set; }
        public ICommand GoBackCommand { get; set; }

        public GenerateConsolidatedPopupViewModel(PlannedAsset selectedEquipment)
        {
            _equipment = selectedEquipment;
            RerSelectedCommand = new RelayCommand(() => { RerIsSelected = !RerIsSelected; PaintingRer(); });
            SlaSelectedCommand = new RelayCommand(() => { SlaIsSelected = !SlaIsSelected; PaintingSla(); });
            GiSelectedCommand = new RelayCommand(() => { GiIsSelected = !GiIsSelected; PaintingGi(); });
            DownloadCommand = new RelayCommand(OnDownloadConsolidated);
            GoBackCommand = new RelayCommand(async () => await Context.NavigationService.CloseModal());

            // Every type starts unticked: white tiles with gray text.
            PaintingRer();
            PaintingSla();
            PaintingGi();
        }

        /// <summary>
        /// Each Painting method colours its tile after its flag: the type's colour with white text
        /// when ticked, white with gray text when not.
        /// </summary>
        public void PaintingRer()
        {
            RerBackgroundColor = RerIsSelected ? _rerColor : _unColor;
            RerTextColor = RerIsSelected ? _unColor : _grayColor;
        }

        public void PaintingSla()
        {
            SlaBackgroundColor = SlaIsSelected ? _slaColor : _unColor;
            SlaTextColor = SlaIsSelected ? _unColor : _grayColor;
        }

        public void PaintingGi()
        {
            GiBackgroundColor = GiIsSelected ? _giColor : _unColor;
            GiTextColor = GiIsSelected ? _unColor : _grayColor;
        }

        /// <summary>
        /// The ticked types as the comma-separated ids the report takes, in the order RER, SLA, GI;
        /// "" when none is ticked.
        /// </summary>
        private string GetFlashTypeIds()
        {
            var ids = new List<int>();
            if (RerIsSelected)
                ids.Add((int)EnumFlashTypes.FacilityFlashList);
            if (SlaIsSelected)
                ids.Add((int)EnumFlashTypes.BeltConveyorFlashList);
            if (GiIsSelected)
                ids.Add((int)EnumFlashTypes.GeneralInventoryFlashList);
            return string.Join(",", ids);
        }

        /// <summary>
        /// Asks the server for the report, saves the PDF on the device and opens it. Refused with a
        /// toast when the project or the equipment is missing or no type is ticked.
        /// </summary>
        private async void OnDownloadConsolidated()
        {
            try
            {
                if (LoadingDownload)
                    return;
                if (_equipment == null || _equipment.ProjectId == Guid.Empty || _equipment.AssetId == Guid.Empty)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("IssueWithSelectedProjectOrEquipment"));
                    return;
                }

                var flashTypeIds = GetFlashTypeIds();
                if (flashTypeIds == "")
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SelectAnOption"));
                    return;
                }

                LoadingDownload = true;
                ButtonIsEnabled = false;

                var report = await Context.FlashService.GetFlashConsolidateReport(_equipment.ProjectId, flashTypeIds, _equipment.AssetId);
                if (report == null)
                    return;

                var fileName = "Consolidated_" + DateTime.Now.ToString("yyyy_MM_dd") + ".pdf";
                await FileHelper.SaveLocally(fileName, Convert.FromBase64String(report.Report));
                FileHelper.OpenFile(fileName);
            }
            catch (UnauthorizedAccessException)
            {
                Context.NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
                // ignored, as in the tracking report download
            }
            finally
            {
                LoadingDownload = false;
                ButtonIsEnabled = true;
            }
        }

        public bool RerIsSelected
        {
            get => _rerIsSelected;
            set => Set(ref _rerIsSelected, value);
        }

        public bool SlaIsSelected
        {
            get => _slaIsSelected;
            set => Set(ref _slaIsSelected, value);
        }

        public bool GiIsSelected
        {
            get => _giIsSelected;
            set => Set(ref _giIsSelected, value);
        }

        public string RerBackgroundColor
        {
            get => _rerBackgroundColor;
            set => Set(ref _rerBackgroundColor, value);
        }

        public string SlaBackgroundColor
        {
            get => _slaBackgroundColor;
            set => Set(ref _slaBackgroundColor, value);
        }

        public string GiBackgroundColor
        {
            get => _giBackgroundColor;
            set => Set(ref _giBackgroundColor, value);
        }

        public string RerTextColor
        {
            get => _rerTextColor;
            set => Set(ref _rerTextColor, value);
        }

        public string SlaTextColor
        {
            get => _slaTextColor;
            set => Set(ref _slaTextColor, value);
        }

        public string GiTextColor
        {
            get => _giTextColor;
            set => Set(ref _giTextColor, value);
        }

        public bool LoadingDownload
        {
            get => _loadingDownload;
            set => Set(ref _loadingDownload, value);
        }

        public bool ButtonIsEnabled
        {
            get => _buttonIsEnabled;
            set => Set(ref _buttonIsEnabled, value);
        }
    }
}

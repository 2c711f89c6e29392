/*
 * A popup view model lets the user toggle six flash types and then download a consolidated PDF
 * report for the selected project and one equipment item. Each toggle command flips its selection
 * flag and then calls the matching Painting method. That method replaces the exposed FlashType
 * with a newly coloured instance and adds it to, or removes it from, _flashTypes by id. On
 * download, the ids in _flashTypes are joined in selection order and sent to the flash service.
 * The base64 report it returns is decoded, saved under a date-stamped name and opened, with
 * LoadingDownload and ButtonIsEnabled bracketing the request.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class GenerateTrackingPopupViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Holds the currently selected flash types in the order they were chosen; this order
        /// becomes the order of ids in the request string. Adds check for an existing id first, so
        /// each id appears at most once.
        /// </summary>
        private ObservableCollection<FlashType> _flashTypes;
        private bool _loadingDownload;
        private bool _rerIsSelected;
        private bool _slaIsSelected;
        private bool _giIsSelected;
        private bool _rerAIsSelected;
        private bool _clIsSelected;
        private bool _fcIsSelected;
        /// <summary>
        /// Each type's colour is used as its background when selected, and _unColor as its text
        /// colour. When deselected, _unColor becomes the background and _grayColor the text colour.
        /// </summary>
        private string _slaColor = "#FAD310";
        private string _rerColor = "#E91F1F";
        private string _giColor = "#276266";
        private string _reraColor = "#7E7E7E";
        private string _fcColor = "#2DE0D4";
        private string _clColor = "#BEBEBE";
        private string _unColor = "White";
        private string _grayColor = "Gray";
        /// <summary>
        /// Set once from the constructor argument; an empty value makes the download stop with a
        /// toast.
        /// </summary>
        private Guid _equipmentId = Guid.Empty;
        /// <summary>
        /// Starts enabled; the download sets it false for the duration of the request and the
        /// finally block restores it.
        /// </summary>
        private bool _buttonIsEnabled = true;

        /// <summary>
        /// These initial instances carry no Color or TextColor; each is replaced on its first
        /// Painting call. The ids are written out explicitly here and again in each Painting
        /// method, so both places must stay equal for lookups by FlashTypeId to match.
        /// </summary>
        private FlashType _rer = new FlashType
        {
            Abbreviation = FlashTypeEnum.Rer.ToString(),
            FlashTypeId = 1
        };

        private FlashType _sla = new FlashType
        {
            Abbreviation = FlashTypeEnum.Sla.ToString(),
            FlashTypeId = 2
        };

        private FlashType _gi = new FlashType
        {
            Abbreviation = FlashTypeEnum.Gi.ToString(),
            FlashTypeId = 9
        };

        private FlashType _rerA = new FlashType
        {
            Abbreviation = FlashTypeEnum.RerA.ToString(),
            FlashTypeId = 8
        };

        private FlashType _cl = new FlashType
        {
            Abbreviation = FlashTypeEnum.Cl.ToString(),
            FlashTypeId = 7
        };

        private FlashType _fc = new FlashType
        {
            Abbreviation = FlashTypeEnum.Fc.ToString(),
            FlashTypeId = 6
        };

        #endregion

        #region Properties
        /// <summary>
        /// Rebuilt from scratch by GetFlashTypeIds on each download attempt; it is empty when
        /// nothing is selected.
        /// </summary>
        public string FlashTypeIds { get; set; }
        public ICommand GoBackCommand { get; set; }

        public ICommand RerSelectedCommand { get; set; }

        public ICommand SlaSelectedCommand { get; set; }

        public ICommand GiSelectedCommand { get; set; }

        public ICommand RerASelectedCommand { get; set; }

        public ICommand ClSelectedCommand { get; set; }

        public ICommand FcSelectedCommand { get; set; }
        public ICommand DownloadCommand { get; set; }

        /// <summary>
        /// Acts as a re-entry guard: OnDownloadConsolidated returns at once while this is true.
        /// </summary>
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

        /// <summary>
        /// Each selection flag is changed only by its toggle command, and the Painting methods read
        /// it. The flag must therefore be updated before the matching Painting method runs.
        /// </summary>
        public bool RerIsSelected
        {
            get { return _rerIsSelected; }
            set => Set(ref _rerIsSelected, value);
        }

        public bool SlaIsSelected
        {
            get { return _slaIsSelected; }
            set => Set(ref _slaIsSelected, value);
        }

        public bool GiIsSelected
        {
            get { return _giIsSelected; }
            set => Set(ref _giIsSelected, value);
        }

        public bool RerAIsSelected
        {
            get { return _rerAIsSelected; }
            set => Set(ref _rerAIsSelected, value);
        }

        public bool ClIsSelected
        {
            get { return _clIsSelected; }
            set => Set(ref _clIsSelected, value);
        }

        public bool FcIsSelected
        {
            get { return _fcIsSelected; }
            set => Set(ref _fcIsSelected, value);
        }

        /// <summary>
        /// Painting methods assign a new instance instead of mutating the current one, so this
        /// property's value changes on every toggle.
        /// </summary>
        public FlashType Rer
        {
            get { return _rer; }
            set => Set(ref _rer, value);
        }

        public FlashType Sla
        {
            get { return _sla; }
            set => Set(ref _sla, value);
        }

        public FlashType Gi
        {
            get { return _gi; }
            set => Set(ref _gi, value);
        }

        public FlashType RerA
        {
            get { return _rerA; }
            set => Set(ref _rerA, value);
        }

        public FlashType Cl
        {
            get { return _cl; }
            set => Set(ref _cl, value);
        }

        public FlashType Fc
        {
            get { return _fc; }
            set => Set(ref _fc, value);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// selectedEquipment is dereferenced here, so passing null throws before the view model is
        /// usable.
        /// </summary>
        public GenerateTrackingPopupViewModel(PlannedAsset selectedEquipment)
        {
            GoBackCommand = new Command(OnGoBackTapped);
            RerSelectedCommand = new RelayCommand(OnRerSelected);
            SlaSelectedCommand = new RelayCommand(OnSlaSelected);
            GiSelectedCommand = new RelayCommand(OnGiSelected);
            RerASelectedCommand = new RelayCommand(OnRerASelected);
            ClSelectedCommand = new RelayCommand(OnClSelected);
            FcSelectedCommand = new RelayCommand(OnFcSelected);
            DownloadCommand = new RelayCommand(OnDownloadConsolidated);

            FlashTypeIds = "";
            _flashTypes = new ObservableCollection<FlashType>();
            _equipmentId = selectedEquipment.AssetId;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Closing runs on a pool thread without being awaited, so an exception from CloseModal is
        /// not observed by this method.
        /// </summary>
        private void OnGoBackTapped()
        {
            Task.Run(async () => await Context.NavigationService.CloseModal());
        }
        /// <summary>
        /// Flip first, then paint, because PaintingRer chooses its branch from the new flag value.
        /// </summary>
        private void OnRerSelected()
        {
            RerIsSelected = !RerIsSelected;
            PaintingRer();
        }
        /// <summary>
        /// Public so the visual state can be reapplied from the current flag without toggling it.
        /// It only reads RerIsSelected; it never changes it.
        /// </summary>
        public void PaintingRer()
        {
            if (RerIsSelected)
            {
                Rer = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Rer.ToString(),
                    FlashTypeId = 1,
                    Color = _rerColor,
                    TextColor = _unColor
                };
                // The lookup by id stops a duplicate entry if this runs twice while selected. In
                // that case the earlier instance stays in the list and the new Rer is not added.
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Rer.FlashTypeId);
                if (flashTypeResult == null)
                {
                    _flashTypes.Add(Rer);
                }
            }
            else
            {
                Rer = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Rer.ToString(),
                    FlashTypeId = 1,
                    Color = _unColor,
                    TextColor = _grayColor
                };
                // If no entry with id 1 exists, flashTypeResult is null. Remove(null) then finds
                // nothing, returns false and leaves the collection unchanged.
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Rer.FlashTypeId);
                _flashTypes.Remove(flashTypeResult);
            }
        }
        private void OnSlaSelected()
        {
            SlaIsSelected = !SlaIsSelected;
            PaintingSla();
        }
        /// <summary>
        /// Same pattern as PaintingRer for id 2: selected adds the coloured instance if it is
        /// absent, and unselected removes the entry by id.
        /// </summary>
        public void PaintingSla()
        {
            if (SlaIsSelected)
            {
                Sla = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Sla.ToString(),
                    FlashTypeId = 2,
                    Color = _slaColor,
                    TextColor = _unColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Sla.FlashTypeId);
                if (flashTypeResult == null)
                {
                    _flashTypes.Add(Sla);
                }
            }
            else
            {
                Sla = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Sla.ToString(),
                    FlashTypeId = 2,
                    Color = _unColor,
                    TextColor = _grayColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Sla.FlashTypeId);
                _flashTypes.Remove(flashTypeResult);
            }
        }
        private void OnGiSelected()
        {
            GiIsSelected = !GiIsSelected;
            PaintingGi();
        }
        /// <summary>
        /// Same pattern for id 9. Its position in the request string depends on when it was
        /// selected, not on its id.
        /// </summary>
        public void PaintingGi()
        {
            if (GiIsSelected)
            {
                Gi = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Gi.ToString(),
                    FlashTypeId = 9,
                    Color = _giColor,
                    TextColor = _unColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Gi.FlashTypeId);
                if (flashTypeResult == null)
                {
                    _flashTypes.Add(Gi);
                }
            }
            else
            {
                Gi = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Gi.ToString(),
                    FlashTypeId = 9,
                    Color = _unColor,
                    TextColor = _grayColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Gi.FlashTypeId);
                _flashTypes.Remove(flashTypeResult);
            }
        }
        private void OnRerASelected()
        {
            RerAIsSelected = !RerAIsSelected;
            PaintingRerA();
        }
        /// <summary>
        /// Same pattern for id 8, using _reraColor as the selected background.
        /// </summary>
        public void PaintingRerA()
        {
            if (RerAIsSelected)
            {
                RerA = new FlashType
                {
                    Abbreviation = FlashTypeEnum.RerA.ToString(),
                    FlashTypeId = 8,
                    Color = _reraColor,
                    TextColor = _unColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == RerA.FlashTypeId);
                if (flashTypeResult == null)
                {
                    _flashTypes.Add(RerA);
                }
            }
            else
            {
                RerA = new FlashType
                {
                    Abbreviation = FlashTypeEnum.RerA.ToString(),
                    FlashTypeId = 8,
                    Color = _unColor,
                    TextColor = _grayColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == RerA.FlashTypeId);
                _flashTypes.Remove(flashTypeResult);
            }
        }
        private void OnClSelected()
        {
            ClIsSelected = !ClIsSelected;
            PaintingCl();
        }
        /// <summary>
        /// Same pattern for id 7, using _clColor as the selected background.
        /// </summary>
        public void PaintingCl()
        {
            if (ClIsSelected)
            {
                Cl = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Cl.ToString(),
                    FlashTypeId = 7,
                    Color = _clColor,
                    TextColor = _unColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Cl.FlashTypeId);
                if (flashTypeResult == null)
                {
                    _flashTypes.Add(Cl);
                }
            }
            else
            {
                Cl = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Cl.ToString(),
                    FlashTypeId = 7,
                    Color = _unColor,
                    TextColor = _grayColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Cl.FlashTypeId);
                _flashTypes.Remove(flashTypeResult);
            }
        }
        private void OnFcSelected()
        {
            FcIsSelected = !FcIsSelected;
            PaintingFc();
        }
        /// <summary>
        /// Same pattern for id 6, using _fcColor as the selected background.
        /// </summary>
        public void PaintingFc()
        {
            if (FcIsSelected)
            {
                Fc = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Fc.ToString(),
                    FlashTypeId = 6,
                    Color = _fcColor,
                    TextColor = _unColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Fc.FlashTypeId);
                if (flashTypeResult == null)
                {
                    _flashTypes.Add(Fc);
                }
            }
            else
            {
                Fc = new FlashType
                {
                    Abbreviation = FlashTypeEnum.Fc.ToString(),
                    FlashTypeId = 6,
                    Color = _unColor,
                    TextColor = _grayColor
                };
                var flashTypeResult = _flashTypes.FirstOrDefault(f => f.FlashTypeId == Fc.FlashTypeId);
                _flashTypes.Remove(flashTypeResult);
            }
        }

        /// <summary>
        /// Builds a comma-separated id list from _flashTypes in insertion order. For example,
        /// selecting Sla, then Rer, then Fc gives [2, 1, 6] and yields "2,1,6". Any exception
        /// yields an empty string, which the caller treats as no selection.
        /// </summary>
        private string GetFlashTypeIds()
        {
            try
            {
                FlashTypeIds = "";

                // Returns the empty string when every flag is false, even before looking at the
                // collection.
                if (!RerIsSelected && !SlaIsSelected && !GiIsSelected && !RerAIsSelected && !ClIsSelected && !FcIsSelected)
                    return FlashTypeIds;

                for (var i = 0; i < _flashTypes.Count; i++)
                {
                    FlashTypeIds = FlashTypeIds + _flashTypes[i].FlashTypeId.ToString();

                    // Appends a comma after every element except the one that is last in the
                    // collection, so the string neither ends with a comma nor needs trimming. This
                    // relies on each instance appearing only once.
                    if (_flashTypes[_flashTypes.Count - 1] != _flashTypes[i])
                    {
                        FlashTypeIds = FlashTypeIds + ",";
                    }
                }

                return FlashTypeIds;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// async void with a catch-all: failures are swallowed without a message, and the finally
        /// block re-enables the UI in every path, including the early returns.
        /// </summary>
        private async void OnDownloadConsolidated()
        {
            try
            {
                if (LoadingDownload)
                    return;
                // Both the project stored in Settings and the equipment id must be non-empty
                // before any request is made.
                if (Settings.ProjectSelected == Guid.Empty || _equipmentId == Guid.Empty)
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("IssueWithSelectedProjectOrEquipment"));
                    return;
                }

                FlashTypeIds = GetFlashTypeIds();

                // With no types selected the user gets a toast, and the loading flags are never
                // raised.
                if (string.IsNullOrEmpty(FlashTypeIds))
                {
                    Context.Toast.ShowToast(Context.ResourceContainerService.GetString("SelectAnOption"));
                    return;
                }
                
                // Set only after validation passes, so the early returns above leave the flags as
                // they were.
                LoadingDownload = true;
                ButtonIsEnabled = false;

                // ConfigureAwait(true) resumes on the captured context, so the property updates
                // that follow run where the request was started.
                var getFlashConsolidateReport = await Context.FlashService.GetFlashConsolidateReport(Settings.ProjectSelected, FlashTypeIds, _equipmentId).ConfigureAwait(true);
                // A null response ends the method silently; the finally block still resets the
                // loading and button state.
                if (getFlashConsolidateReport == null)
                    return;
                // The name carries only the day, in year_month_day form, so two downloads on the
                // same day use the same file name.
                var fileName = "Consolidated_" + DateTime.Now.ToString("yyyy_MM_dd") + ".pdf";

                // An invalid or null base64 Report throws here and is caught below, so nothing is
                // saved or opened in that case.
                await FileHelper.SaveLocally(fileName, Convert.FromBase64String(getFlashConsolidateReport.Report));

                // Opens the file by the same name it was saved under, so the two calls must use
                // the same fileName.
                FileHelper.OpenFile(fileName);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Runs after success, early return or exception, so the download button can always
                // be tapped again.
                LoadingDownload = false;
                ButtonIsEnabled = true;
            }
        }

        #endregion
    }
}

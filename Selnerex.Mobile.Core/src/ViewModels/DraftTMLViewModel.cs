/*
 * Drives the measuring of a planned method's points and the adding of observations. Each is saved
 * to the server when online and otherwise to the device for resending. A "PlannedAssetInDraftTML"
 * message sets the method and triggers LoadData, which fills Cells from the server (storing them)
 * or from the device. SavePoint and SaveObservation each try the server first, fall back to local
 * SQL storage, and then start ResendHelper's queue. A failed local save leaves the page as it was
 * and shows an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Xamarin.Essentials;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// TML draft of a planned method with low coverage: its points are measured one by one and
    /// observations are added (ObservationsPopupPage shares this view model). What the server does
    /// not take (offline or failed) is kept on the device for ResendHelper. The method comes in
    /// the "PlannedAssetInDraftTML" message.
    /// </summary>
    public class DraftTMLViewModel : BaseViewModel
    {
        /// <summary>
        /// The observation of the picker that is written by hand.
        /// </summary>
        public const string OtherObservation = "Otros/Others";

        private PlannedAssetMethod _plannedAssetMethod;
        private ObservableCollection<Cell> _cells;
        private bool _loading;
        private string _selectedObservation;
        private bool _observationEntryEnable;
        private string _editorObservations;

        public ICommand SavePointCommand { get; set; }
        public ICommand ObservationsCommand { get; set; }
        public ICommand SaveObservationsPressedCommand { get; set; }
        public ICommand OnCloseModalCommand { get; set; }

        public DraftTMLViewModel()
        {
            Cells = new ObservableCollection<Cell>();
            // The two modal commands open and close the observations popup through
            // NavigationService.
            SavePointCommand = new RelayCommand<Cell>(async cell => await SavePoint(cell));
            ObservationsCommand = new RelayCommand(async () => await NavigationService.OpenModal(AppPages.ObservationsPopupPage));
            SaveObservationsPressedCommand = new RelayCommand(async () => await SaveObservation());
            OnCloseModalCommand = new RelayCommand(async () => await NavigationService.CloseModal());
            // Every message replaces the method and reloads its points.
            MessengerService.Subscribe<PlannedAssetMethod>(this, "PlannedAssetInDraftTML", async method =>
            {
                PlannedAssetMethod = method;
                await LoadData();
            });
        }

        public PlannedAssetMethod PlannedAssetMethod
        {
            get => _plannedAssetMethod;
            set => Set(ref _plannedAssetMethod, value);
        }

        public ObservableCollection<Cell> Cells
        {
            get => _cells;
            set => Set(ref _cells, value);
        }

        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
        }

        public string SelectedObservation
        {
            get => _selectedObservation;
            // The action given to Set turns on the hand-written entry only for the "Others" choice
            // and turns it off for any other value, null included.
            set => Set(ref _selectedObservation, value, () => ObservationEntryEnable = value == OtherObservation);
        }

        public bool ObservationEntryEnable
        {
            get => _observationEntryEnable;
            set => Set(ref _observationEntryEnable, value);
        }

        public string EditorObservations
        {
            get => _editorObservations;
            set => Set(ref _editorObservations, value);
        }

        /// <summary>
        /// The points of the method from the server, kept on the device as they come; offline,
        /// the points kept before.
        /// </summary>
        public async Task LoadData()
        {
            try
            {
                // Without a method there is nothing to load, and Cells keeps what it had.
                if (PlannedAssetMethod == null)
                {
                    return;
                }

                Loading = true;
                var id = PlannedAssetMethod.PlannedAssetMethodId;
                PlannedAssetMethodDetail detail = null;
                // The server is asked only when the device reports internet access; offline, the
                // code goes straight to the device copy.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    detail = await PlannedAssetMethodService.GetPlannedAssetMethodDetailById(id);
                    if (detail?.Cells != null)
                    {
                        // Points from the server are marked as cells before they are stored, so
                        // the device copy is tagged by type.
                        detail.Cells.ForEach(c => c.Type = CellTypeEnum.Cell.ToString());
                        // Stored under the method id, the same id the device read below uses.
                        await CellSqlService.InsertCellsInDb(detail.Cells, id);
                    }
                }

                // Falls back to the device when offline, when the server returned nothing, or when
                // its answer had no cells.
                if (detail?.Cells == null)
                {
                    detail = await PlannedAssetMethodService.SelectAllPlannedAssetMethodByIdFromDb(id);
                }

                // Points are ordered by row, then column: (1,2), (0,5), (1,1) become (0,5), (1,1),
                // (1,2). With no points at all the list is empty.
                Cells = new ObservableCollection<Cell>((detail?.Cells ?? new List<Cell>()).OrderBy(c => c.Row).ThenBy(c => c.Col));
            }
            catch (UnauthorizedAccessException)
            {
                // A refused session sends the user to log in again; finally still resets Loading.
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Loading = false;
            }
        }

        /// <summary>
        /// Sends the value typed in the point: a first measurement is set, a later one patched.
        /// If the server does not take it, it is kept where ResendHelper reads it.
        /// </summary>
        public async Task SavePoint(Cell cell)
        {
            try
            {
                if (cell == null || PlannedAssetMethod == null)
                {
                    return;
                }

                // A comma is read as the decimal point, so "12,5" and "12.5" both give 12.5
                // whatever the device culture. An empty, null or non-numeric value shows a toast
                // and sends nothing.
                if (!double.TryParse(cell.Value?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                {
                    Toast.ShowToast(ResourceContainerService.GetString("EnterAmount"));
                    return;
                }

                // A point not yet Measured gets a full set request. A point already measured only
                // has its value and status replaced by a patch.
                var firstMeasurement = cell.PointStatus != TmlPointStatus.Measured;
                var point = new SetTMLPointModel
                {
                    Value = value,
                    TmlId = cell.TmlPointId,
                    ResponsibleIds = new List<ResponsibleId>
                    {
                        new ResponsibleId { EmployeeId = Settings.UserId.ToString(), PositionId = Settings.UserPositionId.ToString() }
                    }
                };
                // The responsible ids are also carried as a JSON string alongside the list.
                point.ResponsibleIdsSerializated = JsonConvert.SerializeObject(point.ResponsibleIds);
                // These are JSON Patch operations; the value is written with the invariant
                // culture, so 12.5 goes as "12.5".
                var patch = new List<PatchModel>
                {
                    new PatchModel { op = "replace", path = "/Value", value = value.ToString(CultureInfo.InvariantCulture) },
                    new PatchModel { op = "replace", path = "/PointStatus", value = TmlPointStatus.Measured.ToString() }
                };

                Cell sent = null;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    // Send returns null on any failure except an unauthorized answer, which it
                    // rethrows.
                    sent = await Send(firstMeasurement, point, patch, cell.TmlPointId);
                }

                // Null means offline or a failed send, and the same request is kept on the device
                // instead.
                if (sent == null)
                {
                    // A first measurement keeps the whole point and counts as kept when a row
                    // comes back. A later one keeps the patch as JSON in a TmlUpdate keyed by the
                    // point id.
                    var kept = firstMeasurement
                        ? await InspectionPlanSqlService.SetTmlPointByIdLocally(point, cell.TmlPointId) != null
                        : await InspectionPlanSqlService.SavePatchUpdate(new TmlUpdate { Data = JsonConvert.SerializeObject(patch), TmlPointId = cell.TmlPointId.ToString() });
                    // If nothing was kept, the cell stays unchanged, so the user can try again.
                    if (!kept)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("ErrorWhenSaving"));
                        return;
                    }

                    // ResendHelper sends the queued request later.
                    ResendHelper.Current.Queue();
                }

                // Reached after the server took the value or the device kept it. The cell is shown
                // as measured and written back to the stored points, so an offline reload also
                // shows the new value.
                cell.PointStatus = TmlPointStatus.Measured;
                cell.Value = value.ToString(CultureInfo.InvariantCulture);
                await CellSqlService.InsertCellsInDb(new List<Cell> { cell }, PlannedAssetMethod.PlannedAssetMethodId);
                Toast.ShowToast(ResourceContainerService.GetString("Dispatched_"));
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Null when the server did not answer, so the caller keeps the point.
        /// </summary>
        private static async Task<Cell> Send(bool firstMeasurement, SetTMLPointModel point, List<PatchModel> patch, Guid tmlPointId)
        {
            try
            {
                return firstMeasurement
                    ? await InspectionPlanService.SetTmlPointById(point, tmlPointId)
                    : await InspectionPlanService.UpdateTmlPointById(patch, tmlPointId);
            }
            catch (UnauthorizedAccessException)
            {
                // Rethrown so that SavePoint's handler sends the user to login instead of keeping
                // the point.
                throw;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Adds the observation picked (or written, for "Others") to the method; kept on the
        /// device for ResendHelper when the server does not take it.
        /// </summary>
        public async Task SaveObservation()
        {
            try
            {
                // The hand-written text counts only while the entry is enabled, that is, while
                // "Others" is picked; otherwise the picked item is the observation.
                var text = ObservationEntryEnable ? EditorObservations : SelectedObservation;
                if (PlannedAssetMethod == null || string.IsNullOrWhiteSpace(text))
                {
                    Toast.ShowToast(ResourceContainerService.GetString("EnterObservation"));
                    return;
                }

                var id = PlannedAssetMethod.PlannedAssetMethodId;
                var observation = new ObservationModel
                {
                    Observation = text,
                    DateTime = DateTime.UtcNow,
                    EmployeeId = Settings.UserId,
                    PlannedAssetMethodId = id
                };
                ObservationModel sent = null;
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    sent = await InspectionPlanService.AddObservation(observation, id);
                }

                if (sent == null)
                {
                    // Kept locally when offline or when the server gave nothing back. A failed
                    // local save leaves the popup open with its text.
                    if (!await InspectionPlanSqlService.AddObservationLocally(observation, id))
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("ErrorWhenSaving"));
                        return;
                    }

                    ResendHelper.Current.Queue();
                }

                // Clearing the pick also disables the hand-written entry through
                // SelectedObservation's action, so the popup opens clean next time.
                SelectedObservation = null;
                EditorObservations = string.Empty;
                await NavigationService.CloseModal();
                Toast.ShowToast(ResourceContainerService.GetString("Dispatched_"));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}

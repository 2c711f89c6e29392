/*
 * Lists the RER records kept for one piece of equipment within the selected project. The
 * constructor starts loading the project's assets in the background and subscribes to the
 * "SelectedEquipment" message. OpenEquipmentSelectorCommand opens a popup that is given those
 * assets. A PlannedAsset that arrives through the message becomes SelectedEquipment, and its
 * setter runs LoadData, which fetches that asset's components and flattens their records into
 * RERs. Assigning SelectedFlash navigates to a detail page, and neither load does anything until
 * Settings.ProjectSelected is set.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using MvvmHelpers.Commands;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class CostumerRepairsControlViewModel : BaseViewModel
    {
        public CostumerRepairsControlViewModel()
        {
            // RERs starts as an empty collection so bindings have a list before any equipment is
            // chosen; LoadData later replaces it with a new instance rather than changing this
            // one.
            RERs = new ObservableRangeCollection<RERFlightInformationModel>();
            Equipments = new ObservableCollection<PlannedAsset>();

            OpenEquipmentSelectorCommand = new RelayCommand(OpenEquipmentSelector);
            // Started without awaiting, so the constructor returns at once and Equipments fills in
            // later; LoadingPlannedEquipments is what tells OpenEquipmentSelector that the load is
            // still running.
            _ = Task.Run(async () => await LoadEquipmentData().ConfigureAwait(false));

            // Placeholder text until an equipment is chosen; the SelectedEquipment setter
            // overwrites it with the asset's name.
            EquipmentName = ResourceContainerService.GetString("SelectAEquipment");

            // This is the only place in this class that assigns SelectedEquipment, so each
            // PlannedAsset sent under the "SelectedEquipment" key becomes the selection and starts
            // LoadData.
            MessengerService.Subscribe<PlannedAsset>(this, "SelectedEquipment", new Action<PlannedAsset>(x => SelectedEquipment = x), null);
        }

        #region Properties
        bool _loadingPlannedEquipments = false;
        public bool LoadingPlannedEquipments
        {
            get { return _loadingPlannedEquipments; }
            set { Set(ref _loadingPlannedEquipments, value); }
        }

        bool _isRefreshing = false;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { Set(ref _isRefreshing, value); }
        }

        ObservableCollection<PlannedAsset> _equipments;
        public ObservableCollection<PlannedAsset> Equipments
        {
            get { return _equipments; }
            set
            {
                _equipments = value;
                OnPropertyChanged("Equipments");
            }
        }

        PlannedAsset _selectedEquipment { get; set; }
        public PlannedAsset SelectedEquipment
        {
            get { return _selectedEquipment; }
            set
            {
                // Null and the instance already selected are ignored, so sending the same asset
                // again does not refetch its records; the check uses the == operator, which is a
                // reference comparison unless PlannedAsset overloads it.
                if (value == null || _selectedEquipment == value)
                    return;

                _selectedEquipment = value;
                EquipmentName = SelectedEquipment.Name;
                OnPropertyChanged("SelectedEquipment");

                // LoadData is async void, so the setter returns as soon as the request has
                // started, not when the records arrive.
                LoadData();
            }
        }

        ObservableCollection<RERFlightInformationModel> _rers { get; set; }
        public ObservableCollection<RERFlightInformationModel> RERs
        {
            get { return _rers; }
            set
            {
                _rers = value;
                OnPropertyChanged("RERs");
            }
        }

        RERFlightInformationModel _selectedFlash { get; set; }
        public RERFlightInformationModel SelectedFlash
        {
            get { return _selectedFlash; }
            set
            {
                _selectedFlash = value;
                // Navigation is fire-and-forget; assigning null only clears the field and raises
                // the change, without navigating.
                if (_selectedFlash != null)
                    _ = OpenDetail(_selectedFlash);
                OnPropertyChanged("SelectedFlash");
            }
        }

        bool _loadingFlashes = false;
        public bool LoadingFlashes
        {
            get { return _loadingFlashes; }
            set { Set(ref _loadingFlashes, value); }
        }

        string _equipmentName;
        public string EquipmentName
        {
            get { return _equipmentName; }
            set { Set(ref _equipmentName, value); }
        }

        public ICommand OpenEquipmentSelectorCommand { get; set; }
        #endregion

        #region Methods
        async Task LoadEquipmentData()
        {
            try
            {
                LoadingPlannedEquipments = true;

                if (Settings.ProjectSelected == Guid.Empty)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectAProject"));
                    return;
                }

                DtoPaginated<PlannedAsset> response = await PlannedAssetService.GetPlannedAssetByProjectId(Settings.ProjectSelected, 1, 999999999, "", false);
                if (response == null || response.Dtos == null)
                    return;

                Equipments = new ObservableCollection<PlannedAsset>(response.Dtos);
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                LoadingPlannedEquipments = false;

                // The finally block runs after every exit path, including the no-project return.
                // With no project selected the user therefore sees both the SelectAProject and the
                // WithoutEquipments toasts, because Equipments is still the empty collection from
                // the constructor.
                if (!Equipments.Any())
                {
                    Toast.ShowToast(ResourceContainerService.GetString("WithoutEquipments"));
                }

            }
        }

        async void LoadData()
        {
            try
            {
                if (Settings.ProjectSelected == Guid.Empty)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectProject"));
                    return;
                }

                if (SelectedEquipment == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("MustSelectEquipment"));
                    return;
                }


                // Replaced before the request so the previous equipment's records disappear while
                // the new ones load.
                RERs = new ObservableRangeCollection<RERFlightInformationModel>();
                LoadingFlashes = true;

                // Captured before the await. If the message changes SelectedEquipment while
                // GetRers is running, the check below drops this response, so results for an older
                // selection cannot overwrite the newer one's list.
                PlannedAsset equipment = SelectedEquipment;
                FlightInformationRERModel response = await FlightInformationsService.GetRers(Settings.ProjectSelected, equipment.AssetId);

                if (equipment != SelectedEquipment)
                    return;

                if (response == null || response.Components == null)
                    return;

                // Skips components whose Rers is null, flattens the rest and sorts by highest
                // FlashNumber first; for example, components holding flashes [2, 7] and [5] give
                // 7, 5, 2.
                var list = response.Components.Where(r => r.Rers != null).SelectMany(r => r.Rers)
                                .ToList().OrderByDescending(f => f.FlashNumber);
                RERs = new ObservableCollection<RERFlightInformationModel>(list);
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception)
            {
                LoadingFlashes = false;
                return;
            }
            finally
            {
                // Runs on every exit, including the guard returns and the stale-response return.
                LoadingFlashes = false;
            }
        }

        async Task OpenDetail(RERFlightInformationModel selectedFlash)
        {
            if (selectedFlash == null)
                return;
            await NavigationService.NavigateToWithParam(AppPages.CostumerRepairControlRerDetailPage, selectedFlash, true);
        }

        async void OpenEquipmentSelector()
        {
            try
            {
                // Refuses to open the popup while the asset list is still loading, so it never
                // opens with the empty initial collection.
                if (LoadingPlannedEquipments)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("PleaseWaitToDownloadInfo"));
                    return;
                }

                // The result of OpenModal is not used; a selection reaches this class through the
                // "SelectedEquipment" subscription set up in the constructor.
                await NavigationService.OpenModal(AppPages.EquipmentSelectorPopupPage, Equipments);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}

/*
 * Lists the equipment of the selected project for 3D viewing and opens a chosen item. Online it
 * fetches pages from the planned-asset service; offline it reads every match from local storage
 * and attaches parts. Construction runs the refresh command at once, which clears the list and
 * calls LoadData. Search reloads the first page with SearchText, and load-more appends the page
 * after the items already shown. LoadData and ExecuteLoadMoreCommand share the Loading flag as a
 * guard, so each path must reset it on every exit. A tap can fetch 3D models first, then navigates
 * and sends the equipment through the messenger once navigation has finished.
 */
using System;
using Selnerex.Mobile.Core;
using Selnerex.Mobile.Core.Data;
using System.Windows.Input;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Core.ViewModels.View3d
{
    public class View3dListViewModel : BaseViewModel
    {
        private ICommand _loadMoreCommand;
        private Equipment _selectedEquipment;
        private ObservableRangeCollection<Equipment> _equipmentList;
        private string _searchText;
        private bool _loading;
        private long _equipmentTotalQuantity;
        private bool _isRefreshing;
        private bool _emptyMessageIsVisible;

        #region Public Properties

        public ICommand EquipmentsRefreshCommand { get; set; }

        public ICommand OneTapCommand { get; set; }

        public ICommand TwoTapCommand { get; set; }

        public ICommand SearchCommand { get; set; }

        /// <summary>
        /// The command is enabled only while no load is running and fewer items are shown than
        /// EquipmentTotalQuantity.
        /// </summary>
        public ICommand LoadMoreCommand =>
            _loadMoreCommand ?? new RelayCommand(ExecuteLoadMoreCommand, CanExecuteLoadMoreCommand);    

        public Equipment SelectedEquipment
        {
            get => _selectedEquipment;
            set => Set(ref _selectedEquipment, value);
        }

        public ObservableRangeCollection<Equipment> EquipmentList
        {
            get => _equipmentList;
            set => Set(ref _equipmentList, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => Set(ref _searchText, value);
        }

        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
        }

        public long EquipmentTotalQuantity
        {
            get => _equipmentTotalQuantity;
            set => Set(ref _equipmentTotalQuantity, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }

        #endregion

        #region Private

        /// <summary>
        /// PAGE is not changed in this class, so LoadData always requests page 1; later pages come
        /// only through ExecuteLoadMoreCommand.
        /// </summary>
        private int PAGE_SIZE = 30;
        private int PAGE = 1;

        #endregion

        public View3dListViewModel()
        {
            EquipmentList = new ObservableRangeCollection<Equipment>();
            EquipmentsRefreshCommand = new RelayCommand(RefreshingEquipments);
            OneTapCommand = new RelayCommand<Equipment>(OneTap);
            TwoTapCommand = new RelayCommand<Equipment>(TwoTap);
            SearchCommand = new RelayCommand(OnSearchEquipment);
            EmptyMessageIsVisible = false;

            // RefreshingEquipments is async void, so the constructor returns before any data
            // arrives.
            EquipmentsRefreshCommand.Execute(null);
        }

        private void OnSearchEquipment()
        {
            // A blank search does nothing, so clearing the text does not reload the list by
            // itself.
            if (string.IsNullOrWhiteSpace(SearchText))
                return;

            // LoadData replaces EquipmentList rather than appending to it, so a search starts
            // again from the first page.
            Task.Run(LoadData);
        }

        private async void OneTap(Equipment selected)
        {
            if (selected == null)
                return;

            // Models and parts are fetched only for items flagged HasModel. They are copied onto
            // the selected item, which is what later reaches the part list or 3D page in the
            // message.
            if (selected.HasModel)
            {
                Loading = true;
                var equipment = await ExecuteAsync(this, () => Model3DService.Get3DModels(selected.AssetId));
                selected.Models = new List<File>(equipment.Models);
                selected.Parts = new List<Part>(equipment.Parts);
                Loading = false;
            }

            OnSelectedEquipment(selected);
        }

        private void TwoTap(Equipment selected)
        {
            if (selected == null)
                return;

            // A double tap skips the model fetch and the part list and opens the 3D view with the
            // item as it stands.
            NavigateTo3dView(selected);
        }

        private async void NavigateTo3dView(Equipment selected)
        {
            if (selected == null)
                return;
            
            // The navigation is awaited before Send, so the message goes out only after the 3D
            // page has been pushed.
            await NavigationService.NavigateTo(AppPages.View3dPage, false, true);
            MessengerService.Send("OpenView3dPage", "OpenView3dPage", selected);
        }

        private async void OnSelectedEquipment(Equipment e)
        {
            // The key "OpenView3dParts" is the one View3dPartListViewModel subscribes to for
            // equipment.
            if (e.HasPart)
            {
                await NavigationService.NavigateTo(AppPages.View3dPartListPage, false, true);
                MessengerService.Send("OpenView3dPart", "OpenView3dParts", e);
            }
            else
            {
                await NavigationService.NavigateTo(AppPages.View3dPage, false, true);
                MessengerService.Send("OpenView3dPage", "OpenView3dPage", e);
            }
        }

        #region Load

        private async void RefreshingEquipments()
        {
            try
            {
                // The refresh indicator is dismissed before the load starts, so progress during
                // the fetch shows only through Loading.
                IsRefreshing = true;
                EquipmentList.Clear();
                IsRefreshing = false;
                await LoadData();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private async Task LoadData()
        {
            try
            {
                // A call that arrives while a load is in progress returns without fetching
                // anything.
                if(Loading)
                    return;
                
                Loading = true;
                DtoPaginated<Equipment> equipments;
                // Offline results are wrapped with QuantityItem equal to their count. For example,
                // 45 rows give a total of 45 and a list of 45, so CanExecuteLoadMoreCommand
                // returns false.
                if (Resend.Current.HasInternetConnection())
                     equipments = await PlannedAssetService.GetByProjectId(Settings.ProjectSelected, PAGE, PAGE_SIZE, SearchText);
                else
                {
                    var plannedAssets = await PlannedAssetSqlService.SelectAllPlannedAssetsFromDb(Settings.ProjectSelected, SearchText);
                    var equipmentsWithPart = await PartSqlService.GetEquipmentWithPart(plannedAssets.ToList());
                    equipments = new DtoPaginated<Equipment>
                    {
                        Dtos = equipmentsWithPart,
                        QuantityItem = equipmentsWithPart.Count
                    };
                }
                
                EquipmentTotalQuantity = equipments.QuantityItem;
                // When Dtos is null this clears Loading and returns, so later loads and load-more
                // are not blocked by the guard at the top.
                if (equipments?.Dtos == null) { Loading = false; return; }
                // A new collection replaces the old one, so any pages added by load-more are
                // dropped.
                EquipmentList = new ObservableRangeCollection<Equipment>(equipments.Dtos);
                Loading = false;
            }
            catch (UnauthorizedAccessException)
            {
                Loading = false;
                // An authorization failure clears Loading and sends the user to the login page
                // instead of showing the empty message.
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Loading = false;
                // The empty message is set only here on failure. A successful empty result leaves
                // it unchanged.
                EmptyMessageIsVisible = EquipmentList.Any() == false;
            }
        }

        #endregion

        #region Pagination

        public async void ExecuteLoadMoreCommand()
        {
            try
            {
                if(Loading)
                    return;
                
                Loading = true;
                // The next page is derived from the count already shown. For example, 60 items /
                // 30 = 2, so page 3 is requested.
                var skipPage = EquipmentList.Count() / PAGE_SIZE;
                var equipments = await PlannedAssetService.GetByProjectId(Settings.ProjectSelected, skipPage + 1, PAGE_SIZE, SearchText);
                EquipmentTotalQuantity = equipments.QuantityItem;
                if (equipments?.Dtos == null) { Loading = false; return; }
                // Items are added one at a time to the existing collection, so the bound list
                // keeps what it already shows.
                equipments.Dtos.ForEach(e => EquipmentList.Add(e));
                Loading = false;
            }
            catch (UnauthorizedAccessException)
            {
                Loading = false;
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Loading = false;
                EmptyMessageIsVisible = EquipmentList.Any() == false;
            }
        }

        public bool CanExecuteLoadMoreCommand()
        {
            // For example, 30 shown of 75 gives true, and once all 75 are shown it gives false.
            return !Loading && EquipmentList.Count < EquipmentTotalQuantity;
        }

        #endregion
    }
}

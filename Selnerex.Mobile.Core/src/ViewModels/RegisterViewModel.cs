/*
 * Lists the project's equipment with search, pull-to-refresh and paged loading, and opens the part
 * list for a chosen item. The constructor runs the refresh command, so the first page loads on
 * creation. LoadData replaces the list with page 1 from the server when online, or with all
 * matching planned assets from local storage when offline. ExecuteLoadMoreCommand appends later
 * server pages. Loading is a guard shared by both loaders, and EquipmentTotalQuantity, compared
 * with the current count, decides whether more pages can be requested.
 */
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Helpers;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using System;
using System.Linq;
using System.Windows.Input;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class RegisterViewModel : BaseViewModel
    {
        private Equipment _selectedEquipment;
        private ObservableRangeCollection<Equipment> _equipmentList;
        private string _searchText;
        private bool _loading;
        private long _equipmentTotalQuantity;
        private bool _isRefreshing;
        private bool _emptyMessageIsVisible;
        /// <summary>
        /// Items per server page; ExecuteLoadMoreCommand derives the next page number from it.
        /// </summary>
        private int PAGE_SIZE = 30;
        private ICommand _loadMoreCommand;

        public Equipment SelectedEquipment
        {
            get => _selectedEquipment;
            // Assigning a non-null equipment immediately navigates or shows a dialog, while
            // assigning null only clears the selection.
            set
            {
                Set(ref _selectedEquipment, value);
                if (_selectedEquipment != null)
                {
                    OnSelectedEquipment(_selectedEquipment);
                }
            }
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
        
        public ICommand EquipmentsRefreshCommand { get; set;
        }
        
        public ICommand SearchCommand { get; set; }

        /// <summary>
        /// Returns _loadMoreCommand when it is set, otherwise a RelayCommand gated by
        /// CanExecuteLoadMoreCommand.
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                return _loadMoreCommand ??
                       new RelayCommand(ExecuteLoadMoreCommand, CanExecuteLoadMoreCommand);
            }
        }

        public RegisterViewModel()
        {
            EquipmentList = new ObservableRangeCollection<Equipment>();
            EquipmentsRefreshCommand = new RelayCommand(RefreshingEquipments);
            SearchCommand = new RelayCommand(OnSearchEquipment); 
            EmptyMessageIsVisible = false;
            // Starts the first load as soon as the view model is constructed.
            EquipmentsRefreshCommand.Execute(null);
        }

        private void OnSearchEquipment()
        {   
            // Blank or whitespace-only text is ignored, so clearing the search box does not reload
            // through this command.
            if (string.IsNullOrWhiteSpace(SearchText)) 
                return;
            // LoadData is dispatched onto the UI thread because it updates bound collections and
            // flags.
            Device.BeginInvokeOnMainThread(async () => await LoadData());
        }

        public async void RefreshingEquipments()
        {
            try
            {
                IsRefreshing = true;
                // The list is emptied before the reload, so the view shows no items while the
                // fetch runs.
                EquipmentList.Clear();
                IsRefreshing = false;
                await LoadData();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private async Task LoadData()
        {
            try
            {
                if (Loading) return;

                Loading = true;
                DtoPaginated<Equipment> result;
                // Online gives one server page; offline gives every local match with QuantityItem
                // equal to its count. For example, 12 offline items give a total of 12, so
                // CanExecuteLoadMoreCommand is false once they are shown.
                if (Resend.Current.HasInternetConnection())
                {
                    result = await PlannedAssetService.GetByProjectId(Settings.ProjectSelected, 1, PAGE_SIZE, SearchText);
                }
                else
                {
                    var plannedAssetList = await PlannedAssetSqlService.SelectAllPlannedAssetsFromDb(Settings.ProjectSelected, SearchText);
                    var equipmentWithPart = await PartSqlService.GetEquipmentWithPart(plannedAssetList.ToList());
                    result = new DtoPaginated<Equipment>()
                    {
                        Dtos = equipmentWithPart,
                        QuantityItem = equipmentWithPart.Count
                    };
                }

                EquipmentTotalQuantity = result.QuantityItem;
                
                if (result?.Dtos == null) 
                {
                    Loading = false;
                    return;
                }
                // Replaces rather than appends, so a refresh or search discards every previously
                // loaded page.
                EquipmentList = new ObservableRangeCollection<Equipment>(result.Dtos);
                EmptyMessageIsVisible = false;
                Loading = false;

            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                // An unauthorized response sends the user to the login page instead of showing the
                // empty message.
                Loading = false;
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Loading = false;
                // The empty message appears only when the failure leaves the list with no items.
                EmptyMessageIsVisible = !EquipmentList.Any();
            }
        }

        private async void OnSelectedEquipment(Equipment e)
        {
            // Only equipment with parts opens the part list; equipment without parts shows an
            // explanatory dialog instead.
            if (e.HasPart)
            {
                await NavigationService.NavigateTo(AppPages.PartListPage);
                // The selected equipment travels with the message sent after navigation.
                MessengerService.Send("OpenPart", "OpenParts", e);
            }
            else
            {
                Toast.ShowDialog(ResourceContainerService.GetString("EquipmentWithoutParts"),
                    ResourceContainerService.GetString("EquipmentWithoutPartsInfo"));
            }
        }
        
        public async void ExecuteLoadMoreCommand()
        {
            try
            {
                if (Loading) return;

                Loading = true;

                // Integer division gives the number of full pages loaded. For example, 60 items
                // give 2, so page 3 is requested, and 45 items give 1, so page 2 is requested.
                int count = EquipmentList.Count() / PAGE_SIZE;
                var result = await PlannedAssetService.GetByProjectId(Settings.ProjectSelected, count + 1, PAGE_SIZE, SearchText);

                EquipmentTotalQuantity = result.QuantityItem;

                if (result?.Dtos == null)
                {
                    Loading = false;
                    return;
                }
                // Items are added one at a time onto the existing list, keeping earlier pages in
                // place.
                result.Dtos.ForEach(e => EquipmentList.Add(e));

                Loading = false;
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                Loading = false;
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Loading = false;
                EmptyMessageIsVisible = !EquipmentList.Any();
            }
        }
        
        public bool CanExecuteLoadMoreCommand()
        {
            // Allows loading only when idle and short of the total. For example, 30 loaded of 75
            // gives true, while 75 of 75, or any state while Loading, gives false.
            return !Loading && this.EquipmentList.Count < EquipmentTotalQuantity;
        }
    }
}

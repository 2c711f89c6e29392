using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels.ProductionControl
{
    /// <summary>
    /// The areas of the selected branch (from the server, or offline from the device's copy),
    /// narrowed by the search text; a picked area opens its production controls.
    /// </summary>
    public class AreaListViewModel : BaseViewModel
    {
        private ObservableCollection<Area> _areasToShow;
        private string _searchText;
        private bool _isRefreshing;
        private bool _loading;
        private Area _areaSelected;

        public List<Area> Areas { get; set; } = new List<Area>();

        public ObservableCollection<Area> AreasToShow
        {
            get => _areasToShow;
            set => Set(ref _areasToShow, value);
        }

        public string SearchText
        {
            get => _searchText;
            set => Set(ref _searchText, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public Area AreaSelected
        {
            get => _areaSelected;
            set
            {
                Set(ref _areaSelected, value);
                if (value != null)
                    _ = NavigationService.NavigateToWithParam(AppPages.ProductionControlList, value);
            }
        }

        public ICommand SearchCommand { get; }
        public ICommand RefreshCommand { get; }

        public AreaListViewModel()
        {
            AreasToShow = new ObservableCollection<Area>();
            SearchCommand = new RelayCommand(Search);
            RefreshCommand = new RelayCommand(async () => await LoadData());
            RefreshCommand.Execute(null);
        }

        /// <summary>
        /// Every area of the branch comes in one page, so the search works on the loaded list.
        /// </summary>
        public async Task LoadData()
        {
            // Pulling the list down sets IsRefreshing before the command runs, so the guard is
            // a flag of its own.
            if (_loading)
                return;

            try
            {
                _loading = IsRefreshing = true;
                if (Resend.Current.HasInternetConnection())
                {
                    var result = await AreaService.GetAreasByBranchId(Settings.SelectedBranchId, 1, 999999, string.Empty);
                    Areas = result?.Dtos ?? Areas;
                }
                else
                {
                    Areas = await AreaSqlService.GetAllAreas() ?? Areas;
                }
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                _loading = IsRefreshing = false;
                Search();
            }
        }

        /// <summary>
        /// Keeps the areas whose name or code holds the search text, in any letter case; an empty
        /// search keeps them all.
        /// </summary>
        public void Search()
        {
            var text = SearchText?.Trim();
            AreasToShow = new ObservableCollection<Area>(Areas.Where(a => string.IsNullOrEmpty(text)
                || (a.AreaName ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                || (a.Code ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0));
        }
    }
}

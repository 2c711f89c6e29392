/*
 * Loads into DataList the detail tree for the project selected in Settings and for the asset of
 * Equipment, using IsBusy as the busy flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The equipment of the predictive plan as a tree of its parts, each with the inspection
    /// methods planned on it; set Equipment before LoadData.
    /// </summary>
    public class TreeViewModel : BaseViewModel
    {
        private ObservableCollection<DashboardDetailTreeForAppModel> _dataList;
        private DashboardDetailTreeForAppModel _selectedItem;

        public Equipment Equipment { get; set; }

        public ObservableCollection<DashboardDetailTreeForAppModel> DataList
        {
            get => _dataList;
            set => Set(ref _dataList, value);
        }

        public DashboardDetailTreeForAppModel SelectedItem
        {
            get => _selectedItem;
            set => Set(ref _selectedItem, value);
        }

        public async Task LoadData()
        {
            try
            {
                if (IsBusy || Equipment == null)
                {
                    return;
                }

                IsBusy = true;
                // The list is emptied before the request, so the old tree disappears while it runs
                // and stays empty if the request fails.
                DataList = new ObservableCollection<DashboardDetailTreeForAppModel>();
                var tree = await InspectionPlanService.GetDetailTreeForApp(Settings.ProjectSelected, Equipment.AssetId);
                // A null reply gives an empty tree.
                DataList = new ObservableCollection<DashboardDetailTreeForAppModel>(tree ?? new List<DashboardDetailTreeForAppModel>());
            }
            catch (UnauthorizedAccessException)
            {
                // Unauthorized sends the user to login. Other errors are only written to the
                // console.
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}

/*
 * Shows the inspection methods planned for one selected asset, lets the user filter them by
 * whether they are accomplished, and opens photo, draft or tree pages from them. LoadData fetches
 * the plan detail for the current project and SelectedAsset. It keeps an unfiltered copy in
 * _dataList and a displayed copy in DataList, and SelectedFilterChanged rebuilds DataList from
 * that copy. SelectedAsset must be set before LoadData or the tree command runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Microsoft.AppCenter.Crashes;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class PredictivePlanViewModel : BaseViewModel
    {
        /// <summary>
        /// Upper bound on Coverage.total in the draft branch: a total of 60 still opens the draft,
        /// while 61 shows the not-allowed dialog.
        /// </summary>
        private const int MAX_COVERAGE_ALLOWED = 60;

        public Equipment SelectedAsset { get; set; }
        private bool _loading;

        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
        }

        /// <summary>
        /// Backs DataList, which is what the view shows and what the filter replaces.
        /// </summary>
        private ObservableCollection<MyShiftInspectionMethodDetail> _data;
        /// <summary>
        /// Holds the full result of the last load so that every filter, including switching back to
        /// All, starts from the complete set.
        /// </summary>
        private ObservableCollection<MyShiftInspectionMethodDetail> _dataList;
        public ObservableCollection<MyShiftInspectionMethodDetail> DataList
        {
            get => _data;
            set => Set(ref _data, value);
        }
        public ObservableCollection<Status> Filters { get; set; }
        public Status SelectedFilter { get; set; }

        public ICommand GoToPhotosCommand { get; set; }
        public ICommand GoToDraftCommand { get; set; }
        public ICommand GoToTreeCommand { get; set; }

        public PredictivePlanViewModel()
        {
            GoToPhotosCommand = new RelayCommand<MyShiftInspectionMethodDetail>(OnGoToPhotos);
            GoToDraftCommand = new RelayCommand<MyShiftInspectionMethodDetail>(OnGoToDraft);
            GoToTreeCommand = new RelayCommand(OnGoToTree);

            // SelectedFilterChanged switches on these StatusId values 1, 2 and 3, so any change
            // here must be matched there.
            Filters = new ObservableCollection<Status>(new List<Status>
            {
                new Status {Name = "All", StatusId = 1},
                new Status {Name = "Pendings", StatusId = 2},
                new Status {Name = "Accomplished", StatusId = 3}
            });
        }

        /// <summary>
        /// Returns false when the asset has no equipment type or the lookup throws. Otherwise it
        /// returns true unless the type name contains "Caldera", using a case-sensitive match.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> IsEquipmentTypeAllowed()
        {
            try
            {
                if (SelectedAsset.EquipmentType == null)
                    return false;
                
                var equipmentTypeModel = await EquipmentTypeSqlService.GetById(SelectedAsset.EquipmentType.EquipmentTypeId);
                return !equipmentTypeModel.EquipmentTypeName.Contains("Caldera");
            }
            catch (Exception e)
            {
                return false;
            }
        }
        
        private async void OnGoToTree()
        {
            try
            {
                await NavigationService.NavigateToWithParam(AppPages.TreePage, SelectedAsset);
            }
            catch (Exception e)
            {
                Crashes.TrackError(e);
                Console.WriteLine(e.Message);
            }
        }

        private async void OnGoToPhotos(MyShiftInspectionMethodDetail shiftInspectionMethod)
        {
            await NavigationService.NavigateToWithParam(AppPages.PredictivePlanFilesPage, shiftInspectionMethod);
        }

        private async void OnGoToDraft(MyShiftInspectionMethodDetail shiftInspectionMethod)
        {
            // Items with a null InspectionMethod fall through both branches and do nothing.
            if (shiftInspectionMethod.InspectionMethod != null && shiftInspectionMethod.InspectionMethod.InspectionMethodId == 2) //TML
            {
                // A missing coverage is refused the same way as one above the limit.
                if (shiftInspectionMethod.Coverage == null || shiftInspectionMethod.Coverage.total > MAX_COVERAGE_ALLOWED)
                {
                    var content = shiftInspectionMethod.PartName + ResourceContainerService.GetString("NotAllowedEquipmentBody");
                    Toast.ShowDialog(ResourceContainerService.GetString("NotAllowedEquipmentTitle"), content);
                }
                else
                {
                    var param = new PlannedAssetMethod
                    {
                        PlannedAsset = new PlannedAsset
                        {
                            Asset = new Equipment
                            {
                                Name = shiftInspectionMethod.Component
                            },
                            Name = shiftInspectionMethod.PartName
                        },
                        PlannedAssetMethodId = shiftInspectionMethod.PlannedAssetMethodId
                    };
                    // The draft page gets its data through the messenger rather than a navigation
                    // parameter, and the message is sent only after this navigation await returns.
                    await NavigationService.NavigateTo(AppPages.DraftTMLPage);
                    MessengerService.Send(param, "PlannedAssetInDraftTML");
                }
            }   
            else if (shiftInspectionMethod.InspectionMethod != null)
            {
                await NavigationService.NavigateToWithParam(AppPages.PredictivePlanDraftListPage, shiftInspectionMethod);
            }
        }

        public async System.Threading.Tasks.Task LoadData()
        {   
            try
            {
                // Guards against overlapping loads: a second call made while a fetch is pending
                // returns at once.
                if(Loading) return;
                
                Loading = true;
                
                var ret = 
                    await InspectionPlanService.GetInspectionPlanDetail(
                        Settings.ProjectSelected, SelectedAsset.AssetId).ConfigureAwait(true);

                // Cleared here for the early null return and again in finally, so every exit,
                // including an exception, resets Loading.
                Loading = false;
                
                if(ret == null) return;

                // Two separate collections are built from the same result, so replacing or
                // filtering DataList never changes _dataList.
                _dataList = new ObservableCollection<MyShiftInspectionMethodDetail>(ret);
                DataList = new ObservableCollection<MyShiftInspectionMethodDetail>(ret);
            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                Loading = false;
            }
        }

        public void SelectedFilterChanged()
        {
            try
            {
                // A null selection, or an id outside 1–3, leaves DataList as it is.
                if (SelectedFilter == null) return;
                if(SelectedFilter.StatusId.Equals(1))
                    DataList = new ObservableCollection<MyShiftInspectionMethodDetail>(_dataList);
                else if(SelectedFilter.StatusId.Equals(2))
                    DataList = new ObservableCollection<MyShiftInspectionMethodDetail>(_dataList.Where(d => !d.IsAccomplished));
                else if(SelectedFilter.StatusId.Equals(3))
                    DataList = new ObservableCollection<MyShiftInspectionMethodDetail>(_dataList.Where(d => d.IsAccomplished));

            }
            catch(Exception ex)
            {
                Crashes.TrackError(ex);
                Console.WriteLine(ex.Message);
            }
        }
    }
}

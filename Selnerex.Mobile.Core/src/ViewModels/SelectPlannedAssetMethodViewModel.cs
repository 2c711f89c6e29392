/*
 * Waits for the parts list to send one Part, then loads that part's planned methods for the
 * project in Settings. LoadData chooses the server or the device copy according to the connection.
 * It also refreshes the empty-message and add-draft flags in its finally block, whether the load
 * worked or not. Selecting a method either fills and opens the mark popup or opens the Draft page
 * and then sends it the part with that method. Add draft sends the part with the whole list
 * instead, on the same message key.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.Base;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The planned inspection methods of the part chosen in the parts list: from the server, or
    /// offline from the device's copy. A method opens its draft, or for a singular asset the choice
    /// of draft, mark register or release; "add record" opens a draft with a method to pick.
    /// </summary>
    public class SelectPlannedAssetMethodViewModel : BaseViewModel
    {
        private Part _part;
        private string _componentName;
        /// <summary>
        /// The constructor and LoadData always give this a collection, and the finally block in
        /// LoadData calls Any on it.
        /// </summary>
        private ObservableRangeCollection<PlannedAssetMethod> _plannedAssetMethods;
        private PlannedAssetMethod _selectedPlannedAssetMethod;
        private bool _isRefreshing;
        private bool _loadingPlannedAssetMethods;
        private bool _emptyMessageIsVisible;
        private bool _addDraftIsVisible;

        public Part Part
        {
            get => _part;
            set => Set(ref _part, value);
        }

        public string ComponentName
        {
            get => _componentName;
            set => Set(ref _componentName, value);
        }

        public ObservableRangeCollection<PlannedAssetMethod> PlannedAssetMethods
        {
            get => _plannedAssetMethods;
            set => Set(ref _plannedAssetMethods, value);
        }

        public PlannedAssetMethod SelectedPlannedAssetMethod
        {
            get => _selectedPlannedAssetMethod;
            set => Set(ref _selectedPlannedAssetMethod, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        public bool LoadingPlannedAssetMethods
        {
            get => _loadingPlannedAssetMethods;
            set => Set(ref _loadingPlannedAssetMethods, value);
        }

        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }

        public bool AddDraftIsVisible
        {
            get => _addDraftIsVisible;
            set => Set(ref _addDraftIsVisible, value);
        }

        public ICommand PlannedAssetMethodRefreshCommand { get; set; }
        public ICommand SelectedInspectionMethodCommand { get; set; }
        public ICommand AddDraftCommand { get; set; }

        public SelectPlannedAssetMethodViewModel()
        {
            PlannedAssetMethods = new ObservableRangeCollection<PlannedAssetMethod>();
            PlannedAssetMethodRefreshCommand = new RelayCommand(async () =>
            {
                // The pull-to-refresh spinner is dropped at once, and LoadingPlannedAssetMethods
                // shows the progress instead. A refresh during a running load returns without
                // doing anything.
                IsRefreshing = false;
                await LoadData();
            });
            SelectedInspectionMethodCommand = new RelayCommand<PlannedAssetMethod>(OnSelectedInspectionMethod);
            AddDraftCommand = new RelayCommand(OnAddDraft);

            // Each page makes its own view model, which serves the one part the parts list sends
            // right after opening the page; later parts go to the next page's view model.
            MessengerService.Subscribe<PartListViewModel, Part>(this, "OpenSelectPlannedAssetMethodPage", async (sender, part) =>
            {
                MessengerService.Unsubscribe<PartListViewModel, Part>(this, "OpenSelectPlannedAssetMethodPage");
                Part = part;
                // A null part leaves Part null, so the LoadData that follows returns without
                // loading.
                ComponentName = part?.Name;
                await LoadData();
            });
        }

        public async Task LoadData()
        {
            // This early return skips the finally block, so the empty-message and add-draft flags
            // keep their old values.
            if (Part == null || LoadingPlannedAssetMethods)
                return;

            try
            {
                LoadingPlannedAssetMethods = true;
                // The connection is checked once per load. Offline, the same asset and project are
                // read from the device's copy.
                var methods = Resend.Current.HasInternetConnection()
                    ? await PlannedAssetMethodService.GetByAssetIdProjectId(Part.AssetId, Settings.ProjectSelected)
                    : await PlannedAssetMethodSqlService.GetPlannedAssetsMethodByAssetId(Part.AssetId, Settings.ProjectSelected);

                // A method without its own colour takes its inspection method's.
                methods?.ForEach(m => m.BackgroundColor = m.BackgroundColor ?? m.InspectionMethod?.Color);
                // A null result gives an empty list, which makes the empty message visible.
                PlannedAssetMethods = new ObservableRangeCollection<PlannedAssetMethod>(methods ?? Enumerable.Empty<PlannedAssetMethod>());
            }
            catch (UnauthorizedAccessException)
            {
                // Unauthorized sends the user to login. Any other error is only written to the
                // console, and the previous list stays as it was.
                NavigationService.GoToLoginPage();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                LoadingPlannedAssetMethods = false;
                // This runs after success or failure, so a failed first load still shows the empty
                // message.
                EmptyMessageIsVisible = !PlannedAssetMethods.Any();
                // Add draft is offered only when there is a part and
                // Settings.ApplicationFunctionSendDraft allows sending drafts.
                AddDraftIsVisible = Part != null && Settings.ApplicationFunctionSendDraft;
            }
        }

        private async void OnSelectedInspectionMethod(PlannedAssetMethod method)
        {
            if (method == null || Part == null)
                return;

            // For a singular part no draft is opened here. The popup's view model gets the part
            // and the method before the modal opens, and the popup offers the choice.
            if (Part.IsSingular)
            {
                var popup = ViewModelLocator.Resolve<SelectMarkPopupViewModel>();
                popup.Part = Part;
                popup.PlannedAssetMethod = method;
                await NavigationService.OpenModal(AppPages.SelectMarkPopupPage);
                return;
            }

            // The draft page's view model must be listening when the pair arrives, so the page is
            // opened first.
            await NavigationService.NavigateTo(AppPages.Draft);
            // Only the tuple's second element type tells this message apart from the one in
            // OnAddDraft on the same key: here it is one method, there a collection. Tuple element
            // names are not kept at runtime.
            MessengerService.Send(this, "OpenPartToDraft", (part: Part, plannedAssetItem: method));
        }

        private async void OnAddDraft()
        {
            if (Part == null)
                return;

            // The page is opened before sending, for the same reason as in
            // OnSelectedInspectionMethod.
            await NavigationService.NavigateTo(AppPages.Draft);
            MessengerService.Send(this, "OpenPartToDraft",
                (part: Part, plannedAssetItemCollection: (ObservableCollection<PlannedAssetMethod>)PlannedAssetMethods));
        }
    }
}

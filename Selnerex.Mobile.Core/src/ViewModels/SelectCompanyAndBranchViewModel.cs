/*
 * Lets the user pick a company and then one of that company's branches. Companies start loading as
 * soon as the view model is built. Choosing a different company through the SelectedCompany setter
 * is what starts a branch load. That load first empties the branch choice and the branch list, and
 * keeps a reply only while its company is still the selected one. OnContinue writes the company,
 * the branch and the branch's measurement unit to Settings before it opens the main page.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// After sign-in (and from the menu): the companies assigned to the user, then the chosen company's branches.
    /// Continue stores both and opens the main page; it is refused until both are chosen.
    /// </summary>
    public class SelectCompanyAndBranchViewModel : BaseViewModel
    {
        /// <summary>
        /// Both lists start empty, so the view has a collection to bind to before the first reply
        /// arrives. Loads replace the whole collection rather than editing it, so the property
        /// setter notifies the view.
        /// </summary>
        private ObservableCollection<CompanyModel> _companyList = new ObservableCollection<CompanyModel>();
        private ObservableCollection<BranchModel> _branchList = new ObservableCollection<BranchModel>();
        private CompanyModel _selectedCompany;
        private BranchModel _selectedBranch;
        /// <summary>
        /// These back LoadingCompanies and LoadingBranches, which each load sets on entry and
        /// clears in its finally block.
        /// </summary>
        private bool _loadingCompanies;
        private bool _loadingBranches;

        public ICommand ContinueCommand { get; set; }

        public SelectCompanyAndBranchViewModel()
        {
            ContinueCommand = new RelayCommand(OnContinue);
            // A constructor cannot await, so this call is discarded. The list fills in whenever
            // the call returns.
            _ = LoadCompanies();
        }

        public async Task LoadCompanies()
        {
            try
            {
                LoadingCompanies = true;
                var companies = await UserService.GetAssignedCompanies();
                // A null reply or null Dtos gives an empty list instead of a null collection.
                CompanyList = new ObservableCollection<CompanyModel>(companies?.Dtos ?? new System.Collections.Generic.List<CompanyModel>());
            }
            finally
            {
                LoadingCompanies = false;
            }
        }

        /// <summary>
        /// Another company empties the branch choice and lists that company's branches.
        /// </summary>
        private async Task LoadBranches(CompanyModel company)
        {
            try
            {
                LoadingBranches = true;
                // The old branch is cleared before the await. Otherwise a branch of the previous
                // company could be submitted with the new company while the list loads.
                SelectedBranch = null;
                BranchList = new ObservableCollection<BranchModel>();
                var branches = await UserService.GetAssignedBranchesByCompanyId(company.CompanyId);
                // If another company was picked during the await, this reply belongs to the old
                // one and is dropped. For example, picking A and then B quickly leaves only B's
                // branches shown.
                if (company == SelectedCompany && branches?.Dtos != null)
                    BranchList = new ObservableCollection<BranchModel>(branches.Dtos);
            }
            finally
            {
                LoadingBranches = false;
            }
        }

        private void OnContinue()
        {
            if (SelectedCompany == null || SelectedBranch == null)
            {
                // The company is checked first, so with nothing chosen the message asks for the
                // company.
                var missing = ResourceContainerService.GetString(SelectedCompany == null ? "SelectCompany" : "SelectBranch");
                SetErrorMessage(missing);
                Toast.ShowToast(missing);
                return;
            }
            CleanMessages();
            Settings.SelectedCompanyId = SelectedCompany.CompanyId;
            Settings.SelectedBranchId = SelectedBranch.BranchId;
            // The measurement unit comes from the branch, so it follows whichever branch is
            // chosen.
            Settings.MeasurementUnitId = SelectedBranch.MeasurementUnitId;
            NavigationService.GoToMainPage();
        }

        public ObservableCollection<CompanyModel> CompanyList
        {
            get => _companyList;
            set => Set(ref _companyList, value);
        }

        public ObservableCollection<BranchModel> BranchList
        {
            get => _branchList;
            set => Set(ref _branchList, value);
        }

        public CompanyModel SelectedCompany
        {
            get => _selectedCompany;
            set
            {
                // Choosing the same company again does nothing, so its branches are not reloaded
                // and the chosen branch is kept.
                if (value == _selectedCompany)
                    return;
                _selectedCompany = value;
                OnPropertyChanged();
                // Setting null clears the company but leaves the branch list and the chosen branch
                // as they were.
                if (value != null)
                    _ = LoadBranches(value);
            }
        }

        public BranchModel SelectedBranch
        {
            get => _selectedBranch;
            set => Set(ref _selectedBranch, value);
        }

        public bool LoadingCompanies
        {
            get => _loadingCompanies;
            set => Set(ref _loadingCompanies, value);
        }

        public bool LoadingBranches
        {
            get => _loadingBranches;
            set => Set(ref _loadingBranches, value);
        }
    }
}

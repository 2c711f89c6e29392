using System;
using System.Collections.Specialized;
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
    /// The employee's home: the branch's projects to choose from (the chosen one is synchronised for offline work),
    /// and one tile per application the company is licensed for. Every tile and GoTo command opens its page only
    /// while the licence lists its module; with no licence the page says so and offers no tile.
    /// </summary>
    public partial class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// CompanyApplicationModel.Module of the tiles that are neither flash nor security modules.
        /// </summary>
        public const string NotificationModule = "Notification";
        public const string RegisterModule = "Register";
        public const string View3dModule = "View3d";
        public const string ProductionControlModule = "ProductionControl";

        private ObservableRangeCollection<Project> _projects = new ObservableRangeCollection<Project>();
        private Project _selectedProject;
        private bool _synchronizing;
        private bool _loadingApplicationLicense;
        private CompanyApplicationModel _selectedModule;

        public ICommand GoToNotificationCommand { get; set; }
        public ICommand GoToFlashCommand { get; set; }
        public ICommand GoToRegisterCommand { get; set; }
        public ICommand GoToView3dCommand { get; set; }
        public ICommand GoToProductionControlCommand { get; set; }

        public HomeViewModel()
        {
            ApplicationModules = new ObservableRangeCollection<CompanyApplicationModel>();
            GoToNotificationCommand = new RelayCommand(async () => await GoTo(m => m.Module == NotificationModule, AppPages.PlannedAssetTabPage));
            GoToFlashCommand = new RelayCommand(async () => await GoToFlash(0));
            GoToRegisterCommand = new RelayCommand(async () => await GoTo(m => m.Module == RegisterModule, AppPages.Register));
            GoToView3dCommand = new RelayCommand(async () =>
                await GoTo(m => m.Module == View3dModule && Settings.ApplicationFunctionView3d, AppPages.View3dListPage));
            GoToProductionControlCommand = new RelayCommand(async () =>
                await GoTo(m => m.Module == ProductionControlModule && Settings.IsProductionControlEnable, AppPages.AreaListPage));
        }

        /// <summary>
        /// The signed-in user's active projects in the chosen branch (the device's copy when offline); the stored
        /// choice is shown again without a new synchronisation.
        /// </summary>
        public async Task LoadProjects()
        {
            try
            {
                var projects = Resend.Current.HasInternetConnection()
                    ? await ProjectService.GetAssignedProjectsbyBranchId(Settings.SelectedBranchId)
                    : await ProjectSqlService.GetProjectByBranchId(Settings.SelectedBranchId);
                Projects = new ObservableRangeCollection<Project>();
                if (projects == null || !projects.Any())
                {
                    UserMessage = ResourceContainerService.GetString("ProjectsNotExist");
                    return;
                }
                Projects.AddRange(projects.OrderByDescending(p => p.InitDate), NotifyCollectionChangedAction.Add);
                _selectedProject = Projects.FirstOrDefault(p => p.ProjectId == Settings.ProjectSelected);
                OnPropertyChanged(nameof(SelectedProject));
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The company's licensed applications that are active become the tiles, in their Order. The licence is
        /// kept on the device for offline use. With none, the page says ItHasNoApplications.
        /// </summary>
        public async Task GetApplicationLicense()
        {
            if (LoadingApplicationLicense)
                return;
            try
            {
                LoadingApplicationLicense = true;
                UserMessage = string.Empty;
                ApplicationModules.Clear();
                OnPropertyChanged(nameof(HasOneFlash));
                if (Settings.CompanyId == Guid.Empty)
                {
                    UserMessage = ResourceContainerService.GetString("ThisUserDoesNotHaveAnAssociatedCompany");
                    return;
                }

                var applications = await ApplicationFunctionService.GetApplicationLicense(Settings.CompanyId, Settings.SelnerexId);
                var active = applications?.Where(a => a.Status == (int)ApplicationCompanyStatusEnum.Active).OrderBy(a => a.Order).ToList();
                if (active == null || !active.Any())
                {
                    UserMessage = ResourceContainerService.GetString("ItHasNoApplications");
                    Toast.ShowToast(UserMessage);
                    return;
                }

                if (Resend.Current.HasInternetConnection())
                    await ApplicationFunctionSqlService.InsertListInDb(applications, Settings.CompanyId, Settings.SelnerexId);
                foreach (var module in active)
                {
                    module.Icon = module.IsSecurityModule ? "ic_safety_oopp.svg" : module.IsFlashModule ? "pgp_online_icon.svg" : "icon_selnerex.png";
                }
                ApplicationModules.AddRange(active, NotifyCollectionChangedAction.Add);
                OnPropertyChanged(nameof(HasOneFlash));
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                LoadingApplicationLicense = false;
            }
        }

        /// <summary>
        /// A tapped tile: security modules open the safety shortcuts, flash modules the flash of their FlashType (or
        /// the choice of type), the others the page of their Module.
        /// </summary>
        private async Task OpenModule(CompanyApplicationModel module)
        {
            if (module.IsSecurityModule)
            {
                await NavigationService.OpenModal(AppPages.SafetyPopupPage);
            }
            else if (module.IsFlashModule)
            {
                await GoToFlash(module.FlashType);
            }
            else if (module.Module == NotificationModule)
            {
                GoToNotificationCommand.Execute(null);
            }
            else if (module.Module == RegisterModule)
            {
                GoToRegisterCommand.Execute(null);
            }
            else if (module.Module == View3dModule)
            {
                GoToView3dCommand.Execute(null);
            }
            else if (module.Module == ProductionControlModule)
            {
                GoToProductionControlCommand.Execute(null);
            }
        }

        /// <summary>
        /// Type 0 opens the choice of flash type (which offers the types the user may send); another type opens its
        /// equipment list when the user may send it.
        /// </summary>
        private async Task GoToFlash(int flashType)
        {
            if (!CanOpen(m => m.IsFlashModule && (flashType == 0 || m.FlashType == flashType)))
                return;
            if (flashType == 0)
            {
                await NavigationService.NavigateTo(AppPages.FlashTypePage);
                return;
            }
            var type = (FlashTypeEnum)flashType;
            var allowed = type == FlashTypeEnum.Rer ? Settings.CanSendRER
                : type == FlashTypeEnum.Sla ? Settings.CanSendSLA || Settings.ApplicationFunctionSendFlashes
                : type == FlashTypeEnum.Tr ? Settings.CanSendTR
                : type == FlashTypeEnum.Pre ? Settings.CanSendPRE
                : type == FlashTypeEnum.Fre ? Settings.CanSendFRE
                : type == FlashTypeEnum.Fc ? Settings.CanSendFC
                : type == FlashTypeEnum.Cl ? Settings.CanSendCLO
                : type == FlashTypeEnum.RerA ? Settings.CanSendRERA
                : type == FlashTypeEnum.Gi && (Settings.CanSendGI || Settings.ApplicationFunctionSendFlashes);
            if (!allowed)
            {
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
                return;
            }
            await NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, type, true);
        }

        private async Task GoTo(Func<CompanyApplicationModel, bool> licensed, AppPages page)
        {
            if (CanOpen(licensed))
                await NavigationService.NavigateTo(page);
        }

        /// <summary>
        /// The pages behind the tiles work on the chosen project and need a licensed module.
        /// </summary>
        private bool CanOpen(Func<CompanyApplicationModel, bool> licensed)
        {
            if (SelectedProject == null)
            {
                Toast.ShowToast(ResourceContainerService.GetString("SelectAProject"));
                return false;
            }
            if (LoadingApplicationLicense)
            {
                Toast.ShowToast(ResourceContainerService.GetString("WaitAMoment"));
                return false;
            }
            if (!ApplicationModules.Any(licensed))
            {
                Toast.ShowToast(ResourceContainerService.GetString("YouDoNotHaveTheLicenseToAccessThisFunctionality"));
                return false;
            }
            return true;
        }

        public ObservableRangeCollection<Project> Projects
        {
            get => _projects;
            set => Set(ref _projects, value);
        }

        /// <summary>
        /// Choosing another project stores it and synchronises its offline data.
        /// </summary>
        public Project SelectedProject
        {
            get => _selectedProject;
            set
            {
                if (value == null || value == _selectedProject)
                    return;
                _selectedProject = value;
                Settings.ProjectSelected = value.ProjectId;
                Settings.SelectedBranchId = value.BranchId;
                OnPropertyChanged();
                ViewModelLocator.Resolve<MyShiftViewModel>().ProjectChanged();
                _ = Synchronize(value);
            }
        }

        public bool Synchronizing
        {
            get => _synchronizing;
            set => Set(ref _synchronizing, value);
        }

        public bool LoadingApplicationLicense
        {
            get => _loadingApplicationLicense;
            set => Set(ref _loadingApplicationLicense, value);
        }

        public ObservableRangeCollection<CompanyApplicationModel> ApplicationModules { get; }

        /// <summary>
        /// With a flash module among the tiles, each tile shows its module's name.
        /// </summary>
        public bool HasOneFlash => ApplicationModules.Any(m => m.IsFlashModule);

        public CompanyApplicationModel SelectedModule
        {
            get => _selectedModule;
            set
            {
                _selectedModule = value;
                OnPropertyChanged();
                if (value != null)
                    _ = OpenModule(value);
            }
        }
    }
}

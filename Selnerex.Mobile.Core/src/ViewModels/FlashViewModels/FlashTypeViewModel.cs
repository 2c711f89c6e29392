/*
 * Builds the list of flash kinds the user may send, and turns a choice of one into navigation to
 * the planned-asset flash page. LoadFlashes reads the stored flash types through
 * FlashTypeSqlService, keeps those whose Settings flag is set, orders them by id and sizes the
 * list from the count. A kind can be chosen through one of the bound commands or by setting
 * SelectedFlash, which dispatches on FlashTypeId to the same handler. Each handler checks the
 * permission again before navigating and shows a permission-denied toast otherwise.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class FlashTypeViewModel : BaseViewModel
    {
        /// <summary>
        /// Binds each command to the handler for its flash kind, so a command and a list selection
        /// of the same kind behave the same.
        /// </summary>
        public FlashTypeViewModel()
        {
            RerCommand = new RelayCommand(RerSeleccted);
            SlaCommand = new RelayCommand(SlaSeleccted);
            PreCommand = new RelayCommand(PreSeleccted);
            FreCommand = new RelayCommand(FreSeleccted);
            TrCommand = new RelayCommand(TrSeleccted);
            FcCommand = new RelayCommand(FcSeleccted);
            GinCommand = new RelayCommand(GinSeleccted);
            CloCommand = new RelayCommand(CloSeleccted);
            RerACommand = new RelayCommand(RerASeleccted);
        }

        /// <summary>
        /// Returns void, so callers cannot await it, and Flashes and RowHeight change only after
        /// the read completes.
        /// </summary>
        public async void LoadFlashes()
        {
            var flashTypes = await FlashTypeSqlService.GetAllFlashType();

            // The list is reset before the null check, so a null result leaves the view bound to
            // an empty list while RowHeight keeps its earlier value.
            Flashes = new ObservableCollection<FlashType>();

            if (flashTypes == null)
                return;

            // Each permitted kind adds the first record whose id matches. FirstOrDefault gives
            // null when that id is not stored, and the filter below removes it.
            if (Settings.CanSendGI)
                Flashes.Add(flashTypes.FirstOrDefault(_f => _f.FlashTypeId == (int)FlashTypeEnum.Gi));

            if (Settings.CanSendSLA)
                Flashes.Add(flashTypes.FirstOrDefault(_f => _f.FlashTypeId == (int)FlashTypeEnum.Sla));

            if (Settings.CanSendTR)
                Flashes.Add(flashTypes.FirstOrDefault(_f => _f.FlashTypeId == (int)FlashTypeEnum.Tr));

            if (Settings.CanSendCLO)
                Flashes.Add(flashTypes.FirstOrDefault(_f => _f.FlashTypeId == (int)FlashTypeEnum.Cl));

            if (Settings.CanSendFC)
                Flashes.Add(flashTypes.FirstOrDefault(_f => _f.FlashTypeId == (int)FlashTypeEnum.Fc));

            if (Settings.CanSendFRE)
                Flashes.Add(flashTypes.FirstOrDefault(_f => _f.FlashTypeId == (int)FlashTypeEnum.Fre));

            if (Settings.CanSendPRE)
                Flashes.Add(flashTypes.FirstOrDefault(_f => _f.FlashTypeId == (int)FlashTypeEnum.Pre));

            if (Settings.CanSendRER)
                Flashes.Add(flashTypes.FirstOrDefault(_f => _f.FlashTypeId == (int)FlashTypeEnum.Rer));

            if (Settings.CanSendRERA)
                Flashes.Add(flashTypes.FirstOrDefault(_f => _f.FlashTypeId == (int)FlashTypeEnum.RerA));

            // The displayed order follows FlashTypeId, not the order of the checks above. For
            // example, if the user may send Tr and Gi, the lower id is shown first. A permitted
            // kind not stored on the device was added as null and is left out.
            var orderedFlashes = Flashes.Where(f => f != null).OrderBy(o => o.FlashTypeId).ToList();
            // Assigning a new collection goes through Set, so the bound list is replaced in one
            // step rather than re-sorted item by item.
            Flashes = new ObservableCollection<FlashType> (orderedFlashes);

            // Counts only the non-null kinds that are shown, at 100 per row. For example, three
            // permitted and stored kinds give 300.
            RowHeight = Flashes.Count * 100;
        }

        /// <summary>
        /// Re-checks the permission at the moment of choice, because a command can be invoked even
        /// when its kind is absent from Flashes.
        /// </summary>
        private void RerSeleccted()
        {
            if (Settings.CanSendRER)
                NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, FlashTypeEnum.Rer, true);
            else
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
        }

        private void SlaSeleccted()
        {
            // Sla also passes when ApplicationFunctionSendFlashes is set, even if CanSendSLA is
            // not. LoadFlashes lists it only by its own flag, so this command can navigate for a
            // kind that is not shown.
            if (Settings.ApplicationFunctionSendFlashes || Settings.CanSendSLA)
                NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, FlashTypeEnum.Sla, true);
            else
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
        }
        private void PreSeleccted()
        {
            if (Settings.CanSendPRE)
                NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, FlashTypeEnum.Pre, true);
            else
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
        }
        private void FreSeleccted()
        {
            if (Settings.CanSendFRE)
                NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, FlashTypeEnum.Fre, true);
            else
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
        }
        private void TrSeleccted()
        {
            if (Settings.CanSendTR)
                NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, FlashTypeEnum.Tr, true);
            else
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
        }
        private void FcSeleccted()
        {
            if (Settings.CanSendFC)
                NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, FlashTypeEnum.Fc, true);
            else
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
        }

        private void GinSeleccted()
        {
            // Gi follows the same wider rule as Sla: either ApplicationFunctionSendFlashes or
            // CanSendGI is enough.
            if (Settings.ApplicationFunctionSendFlashes || Settings.CanSendGI)
                NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, FlashTypeEnum.Gi, true);
            else
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
        }

        private void CloSeleccted()
        {
            if (Settings.CanSendCLO)
                NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, FlashTypeEnum.Cl, true);
            else
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
        }

        private void RerASeleccted()
        {
            if (Settings.CanSendRERA)
                NavigationService.NavigateToWithParam(AppPages.PlannedAssetFlashTabPage, FlashTypeEnum.RerA, true);
            else
                Toast.ShowToast(ResourceContainerService.GetString("PermissionDenied_"));
        }

        /// <summary>
        /// The commands are created once in the constructor. Replacing one through its public
        /// setter changes what the bound control runs.
        /// </summary>
        public ICommand RerCommand { get; set; }
        public ICommand SlaCommand { get; set; }
        public ICommand PreCommand { get; set; }
        public ICommand FreCommand { get; set; }
        public ICommand TrCommand { get; set; }
        public ICommand FcCommand { get; set; }
        public ICommand GinCommand { get; set; }
        public ICommand CloCommand { get; set; }
        public ICommand RerACommand { get; set; }

        private ObservableCollection<FlashType> _flashes;

        public ObservableCollection<FlashType> Flashes
        {
            get => _flashes;
            set => Set(ref _flashes, value);
        }

        private FlashType _selectedFlash;

        public FlashType SelectedFlash
        {
            get => _selectedFlash;
            // OnSelectedFlash is passed to Set as the callback, so choosing an item in the list
            // runs the same handler as that kind's command.
            set => Set(ref _selectedFlash, value, nameof(SelectedFlash), () => OnSelectedFlash());
        }

        /// <summary>
        /// Backs RowHeight, which LoadFlashes derives from the number of listed kinds.
        /// </summary>
        private int _rowHeight;

        public int RowHeight
        {
            get => _rowHeight;
            set => Set(ref _rowHeight, value);
        }

        /// <summary>
        /// Maps the chosen item's FlashTypeId to its handler, and that handler does the permission
        /// check and the navigation.
        /// </summary>
        private void OnSelectedFlash()
        {
            // Clearing the selection sets it to null, which must not navigate.
            if (SelectedFlash == null)
                return;

            // Ids with no case fall through and do nothing. The Cl item goes to CloSeleccted and
            // the Gi item to GinSeleccted.
            switch (SelectedFlash.FlashTypeId)
            {
                case (int)FlashTypeEnum.Cl:
                    CloSeleccted();
                    break;

                case (int)FlashTypeEnum.Fc:
                    FcSeleccted();
                    break;

                case (int)FlashTypeEnum.Fre:
                    FreSeleccted();
                    break;

                case (int)FlashTypeEnum.Gi:
                    GinSeleccted();
                    break;

                case (int)FlashTypeEnum.Pre:
                    PreSeleccted();
                    break;

                case (int)FlashTypeEnum.Rer:
                    RerSeleccted();
                    break;

                // RerA has its own handler and its own CanSendRERA flag, separate from Rer.
                case (int)FlashTypeEnum.RerA:
                    RerASeleccted();
                    break;

                case (int)FlashTypeEnum.Sla:
                    SlaSeleccted();
                    break;

                // Tr is the last case. Any stored kind without a case here can appear in the list
                // but does nothing when chosen.
                case (int)FlashTypeEnum.Tr:
                    TrSeleccted();
                    break;
            }
        }
    }
}

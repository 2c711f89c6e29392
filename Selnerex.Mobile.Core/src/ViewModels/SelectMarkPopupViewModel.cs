using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.ViewModels.Base;
using Selnerex.Mobile.Core.ViewModels.Negative;
using File = Selnerex.Mobile.Core.Models.File;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The choice offered for a method of a singular asset: a draft, the register of marks on its
    /// sketch, or the release of its marks. The opener sets Part and PlannedAssetMethod first.
    /// </summary>
    public class SelectMarkPopupViewModel : BaseViewModel
    {
        public Part Part { get; set; }
        public PlannedAssetMethod PlannedAssetMethod { get; set; }

        public ICommand CloseModalCommand { get; set; }
        public ICommand OnDraftCommand { get; set; }
        public ICommand OnRegisterTrademarkCommand { get; set; }
        public ICommand OnReleaseCommand { get; set; }

        public SelectMarkPopupViewModel()
        {
            CloseModalCommand = new RelayCommand(async () => await NavigationService.CloseModal());
            OnDraftCommand = new RelayCommand(OnDraft);
            OnRegisterTrademarkCommand = new RelayCommand(() => OpenMarks(true));
            OnReleaseCommand = new RelayCommand(() => OpenMarks(false));
        }

        private async void OnDraft()
        {
            await NavigationService.CloseModal();
            await NavigationService.NavigateTo(AppPages.Draft);
            MessengerService.Send(this, "OpenPartToDraft", (part: Part, plannedAssetItem: PlannedAssetMethod));
        }

        /// <summary>
        /// Opens the mark gallery for this asset and method, in register mode (photo, then the
        /// sketch) or release mode; its singularities are loaded meanwhile.
        /// </summary>
        private async void OpenMarks(bool register)
        {
            await NavigationService.CloseModal();
            if (Part == null || PlannedAssetMethod == null)
                return;

            var marks = ViewModelLocator.Resolve<AddMarkViewModel>();
            marks.Asset = Part;
            marks.SelectedAsset = Part.AssetId;
            marks.InspectionMethodId = PlannedAssetMethod.InspectionMethodId;
            marks.Title = Part.Name;
            marks.IsRegisterMark = register;
            marks.Files = new ObservableRangeCollection<File>();
            marks.GetSingularitiesByAssetIdInspectionMethodIdAndProjectId();
            await NavigationService.NavigateTo(AppPages.AddMarkPage);
        }
    }
}

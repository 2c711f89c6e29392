/*
 * Lets the user drill down through one planned asset's part tree and then open the flash page for
 * the current flash type. The asset and flash type arrive once, through the
 * "OpenPlannedEquipmentFromTab" message. PartsToNavigation then acts as a stack whose first entry
 * is a Part built from the asset. A tap either pushes a part that has children and shows those
 * children, or hands a leaf to NavigateToSelectedFlash. GoBack pops the stack and pops the page
 * once nothing but the root is left. Leaving for a flash page sends "SelectPlannedPart" with the
 * flash type and the part, a message RerAFlashViewModel subscribes to.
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
using Xamarin.Forms;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels.FlashViewModels
{
    public class PlannedAssetPartListViewModel : BaseViewModel
    {

        public ICommand GoBackCommand { get; set; }
        public ICommand OneTapCommand { get; set; }
        public ICommand TwoTapCommand { get; set; }
        public ICommand PlannedPartRefreshCommand { get; set; }

        /// <summary>
        /// Replaced together with PlannedPartsToShow, each as its own collection built from the
        /// same source; as an auto-property it raises no change notification when replaced.
        /// </summary>
        public ObservableCollection<Part> PlannedParts { get; set; }

        private bool _isRefreshing;
        private Part _part;
        private string _titleName;
        /// <summary>
        /// Drill-down stack, null until the tab message arrives. Index 0 is the Part built from the
        /// asset, and its PlannedAssetId and RootAssetId are copied onto every part tapped later.
        /// The last entry is the part whose children are shown.
        /// </summary>
        private List<Part> _partsToNavigation;
        private PlannedAsset _selectedEquipment;
        private FlashTypeEnum _flashTypeEnum;

        private ObservableCollection<Part> _plannedPartsToShow;
        private bool _emptyMessageIsVisible;


        public PlannedAssetPartListViewModel()
        {
            GoBackCommand = new RelayCommand(GoBack);
            OneTapCommand = new RelayCommand<Part>(OneTap);
            TwoTapCommand = new RelayCommand<Part>(TwoTap);
            PlannedPartRefreshCommand = new RelayCommand(PlannedPartRefresh);

            // The handler unsubscribes after the first message with a non-null asset, so the tab
            // sets up this instance only once.
            MessengerService.Subscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum, PlannedAsset)>(this, "OpenPlannedEquipmentFromTab", OpenPlannedEquipmentFromTab);
            MessengerService.Subscribe<string>(this, "PartListGoBack", (sender) =>
            {
                // Only a payload equal to the message key itself triggers GoBack.
                if (!sender.Equals("PartListGoBack")) return;
                GoBack();
            });
        }

        private async void GoBack()
        {
            // Example: with [root, A, B] showing B's children, B is removed and A is reopened.
            // With [root, A], A is removed and root is reopened, which shows the asset's Parts
            // again. With [root], root is removed, nothing is left and the page is popped. A null
            // list (no tab message yet) or an empty one pops at once.
            var count = PartsToNavigation?.Count();
            if (count == null || count <= 0)
            {
                // Unsubscribed before leaving, so a later "PartListGoBack" no longer reaches this
                // instance.
                MessengerService.Unsubscribe<string>(this, "PartListGoBack");
                await NavigationService.PopAsync();
                return;
            }

            PartsToNavigation?.RemoveAt(count.Value - 1);

            var lastPart = PartsToNavigation?.LastOrDefault();
            if (lastPart == null)
            {
                MessengerService.Unsubscribe<string>(this, "PartListGoBack");
                await NavigationService.PopAsync();
                return;
            }

            Part = lastPart;
            TitleName = Part.Name;
            OpeningPart(Part);
        }

        private void OpenPlannedEquipmentFromTab(PlannedAssetFlashTabViewModel arg1, (FlashTypeEnum flashTypeEnum, PlannedAsset plannedAsset) arg2)
        {
            if (arg2.plannedAsset == null) return;

            MessengerService.Unsubscribe<PlannedAssetFlashTabViewModel, (FlashTypeEnum flashTypeEnum, PlannedAsset plannedAsset)>(this, "OpenPlannedEquipmentFromTab");

            SelectedEquipment = arg2.plannedAsset;
            TitleName = SelectedEquipment.Name;
            FlashType = arg2.flashTypeEnum;
            // The root entry carries the asset's Parts as Children, so reopening it in GoBack
            // rebuilds the asset-level list; the asset's AssetId is kept as RootAssetId.
            PartsToNavigation = new List<Part>
            {
                new Part
                {
                    Name = SelectedEquipment.Name,
                    Code = SelectedEquipment.Tag,
                    Children = SelectedEquipment.Parts,
                    PlannedAssetId = SelectedEquipment.PlannedAssetId,
                    RootAssetId = SelectedEquipment.AssetId
                }
            };
            PlannedParts = new ObservableCollection<Part>(SelectedEquipment.Parts);
            PlannedPartsToShow = new ObservableCollection<Part>(SelectedEquipment.Parts);
        }

        /// <summary>
        /// Stamps the asset's ids from the root entry onto the part, so the flash page gets them at
        /// any depth. A part with children is then pushed and opened; a leaf goes to the flash
        /// page.
        /// </summary>
        private void GoToNextPart(Part selectedPart)
        {
            if (selectedPart == null) return;
            var firstPart = PartsToNavigation.FirstOrDefault();
            if (firstPart == null)
            {
                return;
            }

            selectedPart.PlannedAssetId = firstPart.PlannedAssetId;
            selectedPart.RootAssetId = firstPart.RootAssetId;

            if (selectedPart.HasPart)
            {
                PartsToNavigation.Add(selectedPart);
                OpeningPart(selectedPart);
                return;
            }

            NavigateToSelectedFlash(selectedPart);
        }

        private void NavigateToSelectedFlash(Part selectedPart)
        {
            // Gi, Pre, Fre, Sla and Tr all open SendSimpleFlashPage, but each first checks its own
            // permission setting; Rer, Fc, Cl and RerA open their own page with no check. A
            // missing permission, or any other flash type, shows the toast and returns before the
            // message below is sent.
            switch (FlashType)
            {
                case FlashTypeEnum.Gi:
                {
                    if (!Settings.CanSendGI)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("NotHavePermission_ContactSuperior"));
                        return;
                    }
                    NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, false);
                    break;
                }
                case FlashTypeEnum.Pre:
                {
                    if (!Settings.CanSendPRE)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("NotHavePermission_ContactSuperior"));
                        return;
                    }
                    NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, false);
                    break;
                }
                case FlashTypeEnum.Fre:
                {
                    if (!Settings.CanSendFRE)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("NotHavePermission_ContactSuperior"));
                        return;
                    }
                    NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, false);
                    break;
                }
                case FlashTypeEnum.Sla:
                {
                    if (!Settings.CanSendSLA)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("NotHavePermission_ContactSuperior"));
                        return;
                    }
                    NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, false);
                    break;
                }
                case FlashTypeEnum.Tr:
                {
                    if (!Settings.CanSendTR)
                    {
                        Toast.ShowToast(ResourceContainerService.GetString("NotHavePermission_ContactSuperior"));
                        return;
                    }
                    NavigationService.NavigateTo(AppPages.SendSimpleFlashPage, false, false);
                    break;
                }
                case FlashTypeEnum.Rer:
                {
                    NavigationService.NavigateTo(AppPages.SendRerFlashPage, false, false);
                    break;
                }
                case FlashTypeEnum.Fc:
                {
                    NavigationService.NavigateTo(AppPages.FcFlashPage, false, false);
                    break;
                }
                case FlashTypeEnum.Cl:
                {
                    NavigationService.NavigateTo(AppPages.ClFlashPage, false, false);
                    break;
                }
                case FlashTypeEnum.RerA:
                {
                    NavigationService.NavigateTo(AppPages.RerAFlashPage, false, false);
                    break;
                }
                default:
                {
                    Toast.ShowToast(ResourceContainerService.GetString("NotHavePermission_ContactSuperior"));
                    return;
                }
            }

            // Sent after NavigateTo is called; RerAFlashViewModel subscribes to this message in
            // its constructor and takes the part's name and RootAssetId from it.
            MessengerService.Send(this, "SelectPlannedPart", (FlashType, selectedPart));
        }

        /// <summary>
        /// Part and TitleName are set before the lists are built, so if building them throws, the
        /// catch logs the message and the lists keep the previous part's children.
        /// </summary>
        private void OpeningPart(Part obj)
        {

            try
            {
                if (obj == null)
                {
                    return;
                }

                Part = obj;


                TitleName = Part.Name;

                PlannedParts = new ObservableCollection<Part>(Part.Children);
                PlannedPartsToShow = new ObservableCollection<Part>(Part.Children);

            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// A single tap drills into a part that has children, or opens the flash page for a leaf.
        /// </summary>
        private void OneTap(Part selected)
        {
            if (selected == null) return;

            GoToNextPart(selected);
        }

        /// <summary>
        /// A double tap skips drilling: after the same id stamping as GoToNextPart, it opens the
        /// flash page for the tapped part even when that part has children.
        /// </summary>
        private void TwoTap(Part selected)
        {
            if (selected == null) return;
            var firstPart = PartsToNavigation.FirstOrDefault();
            if (firstPart == null)
            {
                return;
            }

            selected.PlannedAssetId = firstPart.PlannedAssetId;
            selected.RootAssetId = firstPart.RootAssetId;

            NavigateToSelectedFlash(selected);
        }

        /// <summary>
        /// Only stops the pull-to-refresh indicator; the parts are not reloaded.
        /// </summary>
        private void PlannedPartRefresh()
        {
            IsRefreshing = false;
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => Set(ref _isRefreshing, value);
        }

        /// <summary>
        /// The list's selection; the page clears it at once, the taps act on the part.
        /// </summary>
        public Part SelectedPart { get; set; }

        public Part Part
        {
            get => _part;
            set => Set(ref _part, value);
        }

        public string TitleName
        {
            get => _titleName;
            set => Set(ref _titleName, value);
        }

        public List<Part> PartsToNavigation
        {
            get => _partsToNavigation;
            set => Set(ref _partsToNavigation, value);
        }

        public PlannedAsset SelectedEquipment
        {
            get => _selectedEquipment;
            set => Set(ref _selectedEquipment, value);
        }

        public FlashTypeEnum FlashType
        {
            get => _flashTypeEnum;
            set => Set(ref _flashTypeEnum, value);
        }

        /// <summary>
        /// EmptyMessageIsVisible is recomputed on every replacement, so an asset with no Parts
        /// shows the empty message at once. The setter has no equality check and notifies even when
        /// given the same instance.
        /// </summary>
        public ObservableCollection<Part> PlannedPartsToShow
        {
            get => _plannedPartsToShow;
            set
            {
                _plannedPartsToShow = value;
                EmptyMessageIsVisible = !_plannedPartsToShow.Any();
                OnPropertyChanged(nameof(PlannedPartsToShow));
            }
        }
        public bool EmptyMessageIsVisible
        {
            get => _emptyMessageIsVisible;
            set => Set(ref _emptyMessageIsVisible, value);
        }
    }
}

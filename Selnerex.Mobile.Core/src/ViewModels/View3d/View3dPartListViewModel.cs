/*
 * Shows the parts of one piece of equipment a level at a time and handles drilling down, going
 * back and opening the 3D view. The equipment arrives through the "OpenView3dParts" message. That
 * message fills PartList with the top-level parts and seeds PartsToNavigation with a root Part
 * built from the equipment. Choosing a part with children pushes it onto that stack and lists its
 * Children. GoBack pops the last entry and reopens the new last one, or leaves the page once the
 * stack is empty. Opening the 3D view fills a missing PlannedAssetId and sends the part after
 * navigation.
 */
using System;
using Selnerex.Mobile.Core.Data;
using System.Windows.Input;
using System.Linq;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.ViewModels.View3d
{
    public class View3dPartListViewModel : BaseViewModel
    {
        private Equipment _selectedEquipment;
        private Part _selectedPart;
        private string _parentName;
        private ObservableRangeCollection<Part> _partList;
        private bool _loading;
        /// <summary>
        /// This is a breadcrumb stack. Entry 0 is the root built from the equipment, and its
        /// PlannedAssetId and RootAssetId are copied onto each part drilled into.
        /// </summary>
        private List<Part> _partsToNavigation;
        /// <summary>
        /// The part whose Children are listed at the moment. It stays null until the user drills
        /// down or goes back.
        /// </summary>
        private Part _part;

        #region Public Properties

        public Equipment SelectedEquipment
        {
            get => _selectedEquipment;
            set => Set(ref _selectedEquipment, value);
        }

        public Part SelectedPart
        {
            get => _selectedPart;
            set => Set(ref _selectedPart, value);
        }

        public string ParentName
        {
            get => _parentName;
            set => Set(ref _parentName, value);
        }

        public ObservableRangeCollection<Part> PartList
        {
            get => _partList;
            set => Set(ref _partList, value);
        }

        public bool Loading
        {
            get => _loading;
            set => Set(ref _loading, value);
        }

        public List<Part> PartsToNavigation
        {
            get => _partsToNavigation;
            set => Set(ref _partsToNavigation, value);
        }

        public Part Part
        {
            get => _part;
            set => Set(ref _part, value);
        }

        public ICommand PartRefreshCommand { get; set; }

        public ICommand GoBackCommand { get; set; }

        public ICommand OneTapCommand { get; set; }

        public ICommand TwoTapCommand { get; set; }

        #endregion

        #region Constructor

        public View3dPartListViewModel()
        {
            PartRefreshCommand = new RelayCommand(PartRefresh);
            GoBackCommand = new RelayCommand(GoBack);
            OneTapCommand = new RelayCommand<Part>(OneTap);
            TwoTapCommand = new RelayCommand<Part>(TwoTap);
            PartList = new ObservableRangeCollection<Part>();

            MessengerService.Subscribe<string, Equipment>(this, "OpenView3dParts", (args, obj) =>
            {
                if (obj == null)
                    return;

                ParentName = obj.Name;
                SelectedEquipment = obj;
                // PartList is replaced only when the equipment has parts, so an empty Parts list
                // leaves the previous contents shown.
                if (obj.Parts != null && obj.Parts.Any())
                    PartList = new ObservableRangeCollection<Part>(obj.Parts);

                // The root carries the equipment's parts as Children, so going back to it through
                // OpeningPart lists the top level again.
                PartsToNavigation = new List<Part>
                {
                    new Part
                    {
                        Name = SelectedEquipment.Name,
                        Code = SelectedEquipment.Tag,
                        Children = SelectedEquipment.Parts,
                        PlannedAssetId = SelectedEquipment.PlannedAssetId.Value,
                        RootAssetId = SelectedEquipment.AssetId,
                        Models = SelectedEquipment.Models
                    }
                };
            });

            MessengerService.Subscribe<string>(this, "View3dPartListPageGoBack", sender =>
            {
                // Other code can ask for back navigation by sending this key as the message
                // itself.
                if (sender.Equals("View3dPartListPageGoBack"))
                    GoBack();
            });
        }

        #endregion

        #region Commands

        private void OneTap(Part selected)
        {
            if (selected == null)
                return;

            OnSelectedPart(selected);
        }

        private void TwoTap(Part selected)
        {
            if (selected == null)
                return;

            OnView3dClicked(selected);
        }

        private void OnSelectedPart(Part part)
        {
            // Parts with children open the next level. Leaf parts go straight to the 3D view.
            if (part.HasPart)
            {
                GoToNextPart(part);
                return;
            }

            OnView3dClicked(part);
        }

        private async void OnView3dClicked(object o)
        {
            var part = (Part) o;
            // Guid.Empty marks an unset id. The fallback order is the equipment, then
            // SelectedPart, then the open Part.
            if (part.PlannedAssetId == Guid.Empty)
            {
                if (SelectedEquipment != null)
                    part.PlannedAssetId = SelectedEquipment.PlannedAssetId.Value;
                else if (SelectedPart != null)
                    part.PlannedAssetId = SelectedPart.PlannedAssetId;
                else if (Part != null)
                    part.PlannedAssetId = Part.PlannedAssetId;
            }

            await NavigationService.NavigateTo(AppPages.View3dPage, false, true);
            MessengerService.Send("OpenView3dPage", "OpenView3dPage", part);
        }

        private void GoToNextPart(Part selectedPart)
        {
            if (selectedPart == null)
                return;

            var parentPart = PartsToNavigation.FirstOrDefault();
            if (parentPart == null)
                return;

            // Drilled-into parts take both ids from the root entry, whatever they held before.
            selectedPart.PlannedAssetId = parentPart.PlannedAssetId;
            selectedPart.RootAssetId = parentPart.RootAssetId;

            if (selectedPart.HasPart)
            {
                PartsToNavigation.Add(selectedPart);
                OpeningPart(selectedPart);
            }
        }

        private void OpeningPart(Part arg2)
        {
            try
            {
                if (arg2 == null)
                    return;
                
                Part = arg2;
                ParentName = Part.Name;
                PartList = new ObservableRangeCollection<Part>(Part.Children);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void PartRefresh()
        {
            // This command only clears Loading and reloads nothing.
            Loading = false;
        }

        private async void GoBack()
        {
            // For example, the stack [root, A, B] drops B and shows A's children. [root, A] drops
            // A and shows the root's children. [root] drops the root, finds nothing left, then
            // unsubscribes and pops the page.
            var count = PartsToNavigation?.Count();
            if (!count.HasValue || count <= 0)
            {
                // The back subscription is removed before the page is popped, so later back
                // requests no longer reach this instance.
                MessengerService.Unsubscribe<string>(this, "View3dPartListPageGoBack");
                await NavigationService.PopAsync();
                return;
            }
            
            PartsToNavigation?.RemoveAt(count.Value - 1);
            var last = PartsToNavigation?.LastOrDefault();
            if (last == null)
            {
                MessengerService.Unsubscribe<string>(this, "View3dPartListPageGoBack");
                await NavigationService.PopAsync();
                return;
            }
            
            Part = last;
            ParentName = Part.Name;
            OpeningPart(Part);
        }

        #endregion
    }
}

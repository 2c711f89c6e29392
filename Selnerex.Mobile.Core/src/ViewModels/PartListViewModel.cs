/*
 * Shows a drill-down list of an equipment's parts and tracks how deep the user has gone. An
 * "OpenParts" message supplies the equipment, fills the list and seeds PartsToNavigation with a
 * root entry that stands for the equipment. Setting SelectedPart does one of two things: a part
 * with children is pushed onto that stack and its children are listed, and a leaf part is handed
 * to the planned-asset method page through navigation and a message. GoBack runs from its command
 * or from a "PartListPageGoBack" message; it pops one level and relists the new top, and it leaves
 * the page once the root itself is popped.
 */
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using Selnerex.Mobile.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class PartListViewModel : BaseViewModel
    {
        #region Declarations
        /// <summary>
        /// Set by each "OpenParts" message; OnRegisterClicked takes a missing PlannedAssetId from
        /// here before any other source.
        /// </summary>
        private Equipment _selectedEquipment;
        private Part _selectedPart;
        private string _parentName;
        private ObservableRangeCollection<Part> _partList;
        private bool _loading;
        /// <summary>
        /// Navigation stack: index 0 is the synthetic equipment entry, each later entry is a part
        /// opened through GoToNextPart, and the last entry is the level on screen.
        /// </summary>
        private List<Part> _partsToNavigation;
        /// <summary>
        /// The part whose children are currently listed; OpeningPart and GoBack replace it.
        /// </summary>
        private Part _part;
        #endregion

        #region Properties
        public Equipment SelectedEquipment
        {
            get => _selectedEquipment;
            set => Set(ref _selectedEquipment, value);
        }

        public Part SelectedPart
        {
            get => _selectedPart;
            set
            {
                // The handler runs on every non-null assignment, whatever Set does with an
                // unchanged value, because the check does not depend on Set's result.
                Set(ref _selectedPart, value);

                if (_selectedPart != null)
                {
                    OnSelectedPart(_selectedPart);
                }
            }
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
        #endregion

        public PartListViewModel()
        {
            PartRefreshCommand = new RelayCommand(PartRefresh);
            GoBackCommand = new RelayCommand(GoBack);
            PartList = new ObservableRangeCollection<Part>();

            // Each message replaces the list and restarts the stack, so a new equipment always
            // opens at its top level.
            Context.MessengerService.Subscribe<string, Equipment>(
                this, "OpenParts", (args, obj) =>
            {

                if (obj == null)
                    return;

                // Header equipment 

                ParentName = obj.Name;
                SelectedEquipment = obj;

                // With no parts, PartList is cleared so nothing from the previous "OpenParts" remains.
                if (obj.Parts != null && obj.Parts.Any())
                    PartList = new ObservableRangeCollection<Part>(obj.Parts);
                else
                    PartList = new ObservableRangeCollection<Part>();

                // The stack starts with a synthetic part for the equipment itself; GoBack treats
                // it as the top level. An equipment without a planned asset gives Guid.Empty.
                PartsToNavigation = new List<Part>
                {
                    new Part{
                        Name = SelectedEquipment.Name,
                        Code = SelectedEquipment.Tag,
                        Children = SelectedEquipment.Parts,
                        PlannedAssetId = SelectedEquipment.PlannedAssetId.GetValueOrDefault(), 
                        RootAssetId = SelectedEquipment.AssetId
                    }
                };
            });

            Context.MessengerService.Subscribe<string>(this, "PartListPageGoBack",
                (sender) =>
                {
                    // Only a payload equal to this exact key triggers GoBack.
                    if (!sender.Equals("PartListPageGoBack"))
                        return;

                    GoBack();
                });
        }

        private void PartRefresh()
        {
            // Only clears the refresh indicator; the list is not reloaded.
            Loading = false;
        }

        private void OnSelectedPart(Part part)
        {
            // Without the send-draft setting, no part can be opened or registered, and a toast is
            // shown instead.
            if (Settings.ApplicationFunctionSendDraft)
            {
                if (part.HasPart) // se tiver subitem, navega para ele com a lista de subitens na tela.
                {
                    GoToNextPart(part);
                }
                else
                {
                    OnRegisterClicked(part);
                }
            }
            else
            {
                Context.Toast.ShowToast(Context.ResourceContainerService.GetString("NotHavePermission_ContactSuperior"));
            }
        }

        private async void OnRegisterClicked(object o)
        {
            var part = (Part)o;
            // A part with no planned asset takes one from the equipment first, then from the
            // selected part, then from the part on screen; a PlannedAssetId that is already set is
            // kept.
            if (part.PlannedAssetId == Guid.Empty)
            {
                if (SelectedEquipment != null)
                {
                    part.PlannedAssetId = SelectedEquipment.PlannedAssetId.Value;
                    part.Equipment = SelectedEquipment;
                }
                else if (SelectedPart != null)
                {
                    part.PlannedAssetId = SelectedPart.PlannedAssetId;
                }
                else if (Part != null)
                {
                    part.PlannedAssetId = Part.PlannedAssetId;
                }
            }

            // The message is sent only after the navigation task completes.
            await Context.NavigationService.NavigateTo(AppPages.SelectPlannedAssetMethodPage, false, true);
            Context.MessengerService.Send(this, "OpenSelectPlannedAssetMethodPage", part);
        }

        private void GoToNextPart(Part selectedPart)
        {
            if (selectedPart == null)
                return;

            // The root entry holds the ids that every level of this equipment shares.
            Part firstPart = PartsToNavigation.FirstOrDefault();
            if (firstPart == null)
                return;

            // Every opened part inherits the root's ids, so a sub-part two levels down gets the
            // same PlannedAssetId and RootAssetId as the equipment entry.
            selectedPart.PlannedAssetId = firstPart.PlannedAssetId;
            selectedPart.RootAssetId = firstPart.RootAssetId;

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
                // A failure is only logged; Part and ParentName keep the values assigned above.
                Console.WriteLine(ex.Message);
            }
        }

        private async void GoBack()
        {
            var countParts = PartsToNavigation?.Count();

            // A missing or empty stack leaves no level to return to, so the page is closed
            // directly.
            if (!countParts.HasValue || countParts <= 0)
            {
                // The subscription is dropped before leaving, so this view model stops reacting to
                // that key.
                Services.Context.MessengerService.Unsubscribe<string>(this, "PartListPageGoBack");
                await Context.NavigationService.PopAsync();
                return;
            }


            // exclui a lista no indice atual.
            PartsToNavigation?.RemoveAt(countParts.Value - 1);

            // pega a anterior. 
            var part = PartsToNavigation?.LastOrDefault();

            //verifica se a lista anterior esta diferente de nulo, se sim
            // atribui a lista e o nome ao equipemento,
            if (part == null)
            {
                // Popping the root empties the stack: [equipment] becomes [] and the page closes,
                // while [equipment, A, B] becomes [equipment, A] and A's children are listed
                // below.
                Services.Context.MessengerService.Unsubscribe<string>(this, "PartListPageGoBack");
                await Context.NavigationService.PopAsync();
                return;
            }

            Part = part;
            ParentName = Part.Name;

            // doa a lista a lista de equipamentos a lista de subitens.
            OpeningPart(Part);

        }
    }
}

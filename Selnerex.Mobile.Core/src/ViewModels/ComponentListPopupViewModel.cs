/*
 * Shows a searchable list of parts in a popup and toggles each part's checked state when it is
 * selected, then broadcasts that part by message. The full list is kept in _partList and the
 * filtered list that is shown in PartListToShow; both are refilled either by the constructor or by
 * a "ComponentPartList" message. Selecting a part that has no 3D models unchecks it and shows a
 * dialog instead. Errors in selection and search are written to the console and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using System.Collections.ObjectModel;
using Selnerex.Mobile.Core.Extensions;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class ComponentListPopupViewModel : BaseViewModel
    {
        private string _searchText;
        public ObservableCollection<File> ListFile;
        /// <summary>
        /// The unfiltered source for SearchOnTextChanged; only the constructor and
        /// ComponentPartList replace it.
        /// </summary>
        private ObservableRangeCollection<Part> _partList;
        private ObservableRangeCollection<Part> _partListToShow;
        private Part _selectedPart;

        #region Properties

        public string SearchText
        {
            get => _searchText;
            set => Set(ref _searchText, value);
        }

        public ObservableRangeCollection<Part> PartListToShow
        {
            get => _partListToShow;
            set => Set(ref _partListToShow, value);
        }

        public Part SelectedPart
        {
            get => _selectedPart;
            set
            {
                Set(ref _selectedPart, value);
                // Clearing the selection to null does not trigger any toggling.
                if(_selectedPart != null)
                    OnSelectedPart(_selectedPart);
            }
        }

        #endregion

        /// <summary>
        /// This constructor does not subscribe to "ComponentPartList", so _partList stays null and
        /// searches fail into the catch block.
        /// </summary>
        public ComponentListPopupViewModel()
        {
            
        }

        public ComponentListPopupViewModel(ICollection<Part> parts, ObservableCollection<File> listFile)
        {
            // The subscription is made before the null check, so a later message can still fill
            // the list when parts was null.
            MessengerService.Subscribe<string, (ICollection<Part> parts, ObservableCollection<File> listFile)>(this,
                "ComponentPartList", ComponentPartList);

            if (parts == null) return;
            _partList = new ObservableRangeCollection<Part>(parts);
            PartListToShow = new ObservableRangeCollection<Part>(parts);
            ListFile = listFile;
        }

        private void ComponentPartList(string arg1,
            (ICollection<Part> parts, ObservableCollection<File> listFile) arg2)
        {
            if (arg2.parts == null) return;
            _partList = new ObservableRangeCollection<Part>(arg2.parts);
            PartListToShow = new ObservableRangeCollection<Part>(arg2.parts);
            ListFile = arg2.listFile;
        }

        #region Methods
        private async void OnSelectedPart(Part selectedPart)
        {
            try
            {
                // The part is looked up by AssetId in the shown list only, so a part that search
                // has filtered out is ignored.
                var part = PartListToShow.FirstOrDefault(p => p.AssetId == selectedPart.AssetId);
                if (part == null) return;
                var fileToShow = new List<Guid>(part.Models.Select(p => p.FileId));
                var index = PartListToShow.IndexOf(part);
                if (fileToShow.Count <= 0)
                {
                    part.IsChecked = false;
                    // Putting the part back at its own index replaces the item in the collection,
                    // which raises a change notification for the list.
                    PartListToShow[index] = part;
                    await Toast.ShowConfirmDialog(ResourceContainerService.GetString("PartWithout3D"), ResourceContainerService.GetString("ThisPartHasNoAssociated3DModels"));
                    return;
                }

                // The new state is the opposite of selectedPart's state; when both are the same
                // object, this simply flips IsChecked.
                part.IsChecked = !selectedPart.IsChecked;
                index = PartListToShow.IndexOf(part);
                PartListToShow[index] = part;
                // Only parts that have at least one model reach this message.
                MessengerService.Send(part, "PartSetVisibility");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public void SearchOnTextChanged()
        {
            try
            {
                // Matches case-insensitively anywhere in the name, so "pump" finds "Water Pump";
                // an empty SearchText matches every part, and a null one throws and leaves the
                // list unchanged.
                var parts = _partList.Where(p => p.Name.IndexOf(SearchText, StringComparison.CurrentCultureIgnoreCase) >= 0);
                PartListToShow = new ObservableRangeCollection<Part>(parts);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        #endregion
    }
}

/*
 * Lets the user pick a 3D color model type and one or more projects in a popup, then reports both
 * choices by message when the popup closes. The constructor starts loading the types and the
 * branch's projects together without waiting for them. Loading the types selects the first one,
 * and every change of the selected type runs EmmitChangeType, which sets ModeType, enables the
 * color picker and raises ChangeTypeSelection. On close, ModeType decides whether the
 * multi-selection list or the single SelectedProject is sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using System.Collections.ObjectModel;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;

namespace Selnerex.Mobile.Core.ViewModels
{
    public class ColorModel3DTypesViewModel : BaseViewModel
    {
        /// <summary>
        /// Setting this through SelectedColorModel3dType keeps ModeType and ColorPickerEnable in
        /// step with it.
        /// </summary>
        private ColorModel3DType _selectedColorModel3dType;
        private ObservableCollection<ColorModel3DType> _colorModel3DTypes;
        private ObservableCollection<Project> _projects;
        private ObservableCollection<object> _selectedProjects;
        private Project _selectedProject;
        /// <summary>
        /// Holds the selected type's colorModel3dTypeId; the value 1 switches the popup to
        /// multi-project mode with the color picker on.
        /// </summary>
        private int _modeType;
        private bool _colorPickerEnable;

        /// <summary>
        /// Raised after ModeType and ColorPickerEnable have been updated for a new type, so
        /// handlers see the new values.
        /// </summary>
        public event EventHandler ChangeTypeSelection;

        #region Properties
        
        public ColorModel3DType SelectedColorModel3dType
        {
            get => _selectedColorModel3dType;
            // EmmitChangeType is given to Set as a callback, so choosing a type also updates the
            // mode fields.
            set => Set(ref _selectedColorModel3dType, value, "SelectedColorModel3dType", EmmitChangeType);
        }

        public ObservableCollection<ColorModel3DType> ColorModel3DTypes
        {
            get => _colorModel3DTypes;
            set => Set(ref _colorModel3DTypes, value);
        }

        public ObservableCollection<Project> Projects
        {
            get => _projects;
            set => Set(ref _projects, value);
        }

        /// <summary>
        /// Typed as object for list selection binding; OnClosePopupPage casts each item to Project,
        /// so it must only ever hold Project instances or Cast throws InvalidCastException.
        /// </summary>
        public ObservableCollection<object> SelectedProjects
        {
            get => _selectedProjects;
            set => Set(ref _selectedProjects, value);
        }

        public Project SelectedProject
        {
            get => _selectedProject;
            set => Set(ref _selectedProject, value);
        }

        public int ModeType
        {
            get => _modeType;
            set => Set(ref _modeType, value);
        }

        public bool ColorPickerEnable
        {
            get => _colorPickerEnable;
            set => Set(ref _colorPickerEnable, value);
        }

        public ICommand SelectionChangedCommand { get; set; }

        public ICommand OnOpenColorSelectorCommand { get; set; }

        public ICommand SelectColorModel3dTypeCommand { get; set; }

        public ICommand ClosePopupPageCommand { get; set; }

        public ICommand CheckedEventCommand { get; set; }
        #endregion
        public ColorModel3DTypesViewModel()
        {
            SelectionChangedCommand = new RelayCommand<object>(OnSelectionChangedCommand);
            OnOpenColorSelectorCommand = new RelayCommand<object>(OnOpenColorSelector);
            ClosePopupPageCommand = new RelayCommand(OnClosePopupPage);
            SelectedProjects = new ObservableCollection<object>();
            // Both loads start at once and the constructor returns straight away, so
            // ColorModel3DTypes and Projects are filled in later by their own tasks.
            Task.WhenAny(LoadColorModel3dTypes(), LoadProjects());
        }

        #region Methods
        private async void OnClosePopupPage()
        {
            // Without a selected type the id sent falls back to 1, the multi-project mode.
            MessengerService.Send<string, int>("SelectedColorModel3dType", "SelectedColorModel3dType",
                SelectedColorModel3dType?.colorModel3dTypeId ?? 1);

            // With ModeType 1 the whole multi-selection is sent; with any other id, for example 2,
            // a one-item sequence holding SelectedProject is sent.
            MessengerService.Send<string, IEnumerable<Project>>("SelectedProjects", "SelectedProjects",
                ModeType == 1 ? SelectedProjects.Cast<Project>() :
                    new ObservableCollection<object>() {SelectedProject}.Cast<Project>());

            await NavigationService.CloseModal();
        }

        private async void OnOpenColorSelector(object obj)
        {
            var project = obj as Project;
            await NavigationService.OpenModal(AppPages.ColorPickerPopupPage, project);
        }

        private void OnSelectionChangedCommand(object obj)
        {
        }

        private async Task LoadProjects()
        {
            // A null result leaves Projects as it was; ForEach requires the result to be a List.
            var projects = await ProjectSqlService.GetProjectByBranchId(Settings.SelectedBranchId);
            if (projects == null) return;
            // Every project's background is set to white before the list is shown.
            projects.ForEach(p => p.BackgroundColor = "#fff");
            // Newest projects come first because the list is ordered by descending InitDate.
            Projects = new ObservableCollection<Project>(projects.OrderByDescending(p => p.InitDate));
        }

        private async Task LoadColorModel3dTypes()
        {
            var colors = await ColorModel3DSqlService.GetAllColorModel3dTypes();
            if (colors == null) return;
            ColorModel3DTypes = new ObservableCollection<ColorModel3DType>(colors);
            // Selecting the first type runs EmmitChangeType; with an empty list FirstOrDefault
            // gives null and EmmitChangeType returns without changes.
            SelectedColorModel3dType = ColorModel3DTypes.FirstOrDefault();
        }
        private void EmmitChangeType()
        {
            if (SelectedColorModel3dType == null) return;
            ModeType = SelectedColorModel3dType.colorModel3dTypeId;
            // Only type id 1 turns the color picker on; for id 2, ColorPickerEnable becomes false.
            ColorPickerEnable = ModeType == 1;
            ChangeTypeSelection?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}

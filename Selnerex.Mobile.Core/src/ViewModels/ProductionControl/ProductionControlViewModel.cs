/*
 * Drives a form for recording a production control entry and sending it online or queuing it
 * offline. Lookup lists (units, unions, activity types, equipment families and materials) load
 * together through LoadData, and equipment loads from local storage once a family is picked.
 * Photos from the camera or gallery go to a caption page, and the caption page's "UpdateFile"
 * message adds them to Files. OnSendTapped checks every field, builds a ProductionControlModel and
 * either posts it or saves it locally, then asks the resend queue to run. SetProductionControlInfo
 * and GetFiles refill the same form from an existing entry.
 */
using Selnerex.Mobile.Core.Data;
using Selnerex.Mobile.Core.Enums;
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;
using Settings = Selnerex.Mobile.Core.Helpers.Settings;
using Selnerex.Mobile.Core.ViewModels.FlashViewModels;
using Newtonsoft.Json;
using Stormlion.PhotoBrowser;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace Selnerex.Mobile.Core.ViewModels.ProductionControl
{
    public class ProductionControlViewModel : BaseViewModel
    {
        #region Observables

        /// <summary>
        /// Replaced as a whole by GetEquipmentByBranchAndType with the equipment that matches the
        /// current branch and the chosen family; it also supplies the list shown in the equipment
        /// selector popup.
        /// </summary>
        private ObservableCollection<Equipment> _equipments;
        public ObservableCollection<Equipment> Equipments
        {
            get => _equipments;
            set
            {
                _equipments = value;
                OnPropertyChanged("Equipments");
            }
        }

        /// <summary>
        /// Filled by LoadMaterials from the remote service when online or from the local table when
        /// offline.
        /// </summary>
        private ObservableCollection<MaterialModel> _materials;
        public ObservableCollection<MaterialModel> Materials
        {
            get => _materials;
            set
            {
                _materials = value;
                OnPropertyChanged("Materials");
            }
        }

        private ObservableCollection<EquipmentType> _equipmentTypes;
        public ObservableCollection<EquipmentType> EquipmentTypes
        {
            get => _equipmentTypes;
            set
            {
                _equipmentTypes = value;
                OnPropertyChanged("EquipmentTypes");
            }
        }

        private ObservableCollection<ActivityType> _activityTypes;
        public ObservableCollection<ActivityType> ActivityTypes
        {
            get => _activityTypes;
            set
            {
                _activityTypes = value;
                OnPropertyChanged("ActivityTypes");
            }
        }

        #endregion

        #region Bindings

        /// <summary>
        /// Set is given SetEquipmentSelected as a callback, so the label in EquipmentNameSelected
        /// follows the chosen equipment or returns to the placeholder text.
        /// </summary>
        private Equipment _equipmentSelected;
        public Equipment EquipmentSelected
        {
            get => _equipmentSelected;
            set
            {
                Set(ref _equipmentSelected, value, nameof(EquipmentSelected), SetEquipmentSelected);
            }
        }

        /// <summary>
        /// A null selection shows the localized "SelectAEquipment" text instead of an empty name;
        /// GetEquipmentByBranchAndType clears the selection to null, which brings the placeholder
        /// back.
        /// </summary>
        private void SetEquipmentSelected()
        {
            EquipmentNameSelected = EquipmentSelected == null ? ResourceContainerService.GetString("SelectAEquipment") : EquipmentSelected.Name;
        }

        private MaterialModel _materialSelected;
        public MaterialModel MaterialSelected
        {
            get => _materialSelected;
            set
            {
                Set(ref _materialSelected, value, nameof(MaterialSelected));
            }
        }

        /// <summary>
        /// Picking a family reloads the equipment list in the background, and that load also clears
        /// the current equipment selection.
        /// </summary>
        private EquipmentType _equipmentTypeSelected;
        public EquipmentType EquipmentTypeSelected
        {
            get => _equipmentTypeSelected;
            set
            {
                Set(ref _equipmentTypeSelected, value, nameof(EquipmentTypeSelected));

                // The check reads the property, not the result of Set, so setting the same
                // non-null family again still starts a reload; setting null, as
                // ClearSelectedValues does, starts none.
                if(EquipmentTypeSelected != null)
                {
                    // The task is not awaited, so the setter returns before Equipments is replaced
                    // and any exception stays inside the task.
                    Task.Run(GetEquipmentByBranchAndType);
                }
            }
        }

        private ActivityType _activityTypeSelected;
        public ActivityType ActivityTypeSelected
        {
            get => _activityTypeSelected;
            set
            {
                Set(ref _activityTypeSelected, value, nameof(ActivityTypeSelected));
            }
        }

        /// <summary>
        /// Starts on the placeholder text so the picker label is never empty before a selection is
        /// made.
        /// </summary>
        private string _equipmentNameSelected = ResourceContainerService.GetString("SelectAEquipment");
        public string EquipmentNameSelected
        {
            get => _equipmentNameSelected;
            set
            {
                Set(ref _equipmentNameSelected, value, nameof(EquipmentNameSelected));
            }
        }

        private string _pageTitle;
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                Set(ref _pageTitle, value, nameof(PageTitle));
            }
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                Set(ref _title, value, nameof(Title));
            }
        }


        /// <summary>
        /// Holds the most recent photo wrapped by ProcessFile; it is handed to the caption page and
        /// only joins Files when that page sends it back.
        /// </summary>
        private File _file;
        public File File
        {
            get => _file;
            set
            {
                Set(ref _file, value, nameof(File));
            }
        }

        /// <summary>
        /// The attachments that will be sent; OnSendTapped refuses to send while this is empty and
        /// resets it to a new collection after a successful send or local save.
        /// </summary>
        private ObservableCollection<File> _files;
        public ObservableCollection<File> Files
        {
            get => _files;
            set
            {
                Set(ref _files, value, nameof(Files));
            }
        }

        /// <summary>
        /// Raw bytes of the last photo taken or picked, before they are wrapped into a File.
        /// </summary>
        private byte[] _bytesImage;
        public byte[] BytesImage
        {
            get => _bytesImage;
            set
            {
                Set(ref _bytesImage, value, nameof(BytesImage));
            }
        }

        private bool _showAttachmentButtons;
        public bool ShowAttachmentButtons
        {
            get => _showAttachmentButtons;
            set
            {
                Set(ref _showAttachmentButtons, value, nameof(ShowAttachmentButtons));
            }
        }

        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                Set(ref _description, value, nameof(Description));
            }
        }

        private ObservableCollection<UnitModel> _unitTypes;
        public ObservableCollection<UnitModel> UnitTypes
        {
            get => _unitTypes;
            set
            {
                Set(ref _unitTypes, value, nameof(UnitTypes));
            }
        }

        /// <summary>
        /// Every assignment, including null from ClearSelectedValues, recomputes UnionIsVisible
        /// through CheckUnitSelected.
        /// </summary>
        private UnitModel _unitSelected;
        public UnitModel UnitSelected
        {
            get => _unitSelected;
            set
            {
                Set(ref _unitSelected, value, nameof(UnitSelected));

                CheckUnitSelected();
            }
        }

        private ObservableCollection<UnionModel> _unionTypes;
        public ObservableCollection<UnionModel> UnionTypes
        {
            get => _unionTypes;
            set
            {
                Set(ref _unionTypes, value, nameof(UnionTypes));
            }
        }

        private UnionModel _unionSelected;
        public UnionModel UnionSelected
        {
            get => _unionSelected;
            set
            {
                Set(ref _unionSelected, value, nameof(UnionSelected));
            }
        }

        /// <summary>
        /// Decides whether a union must be chosen before sending and whether UnionTypeId is copied
        /// into the outgoing model.
        /// </summary>
        private bool _unionIsVisible;
        public bool UnionIsVisible
        {
            get => _unionIsVisible;
            set
            {
                Set(ref _unionIsVisible, value, nameof(UnionIsVisible));
            }
        }

        private bool _loadingUnionTypes;
        public bool LoadingUnionTypes
        {
            get => _loadingUnionTypes;
            set
            {
                Set(ref _loadingUnionTypes, value, nameof(LoadingUnionTypes));
            }
        }

        private bool _loadingUnitTypes;
        public bool LoadingUnitTypes
        {
            get => _loadingUnitTypes;
            set
            {
                Set(ref _loadingUnitTypes, value, nameof(LoadingUnitTypes));
            }
        }

        /// <summary>
        /// Re-entrance guard for OnSendTapped, so a second tap while a send is in progress does
        /// nothing; the finally block of that method always resets it.
        /// </summary>
        private bool _sendingControl;
        public bool SendingControl
        {
            get => _sendingControl;
            set
            {
                Set(ref _sendingControl, value, nameof(SendingControl));
            }
        }

        /// <summary>
        /// Must be greater than zero for OnSendTapped to accept the form.
        /// </summary>
        private double _quantitySelected;
        public double QuantitySelected
        {
            get => _quantitySelected;
            set
            {
                Set(ref _quantitySelected, value, nameof(QuantitySelected));
            }
        }

        private bool _loadingEquipments;
        public bool LoadingEquipments
        {
            get => _loadingEquipments;
            set
            {
                Set(ref _loadingEquipments, value, nameof(LoadingEquipments));
            }
        }

        private bool _loadingMaterials;
        public bool LoadingMaterials
        {
            get => _loadingMaterials;
            set
            {
                Set(ref _loadingMaterials, value, nameof(LoadingMaterials));
            }
        }

        private bool _loadingEquipmentTypes;
        public bool LoadingEquipmentTypes
        {
            get => _loadingEquipmentTypes;
            set
            {
                Set(ref _loadingEquipmentTypes, value, nameof(LoadingEquipmentTypes));
            }
        }

        private bool _loadingActivityTypes;
        public bool LoadingActivityTypes
        {
            get => _loadingActivityTypes;
            set
            {
                Set(ref _loadingActivityTypes, value, nameof(LoadingActivityTypes));
            }
        }

        /// <summary>
        /// Its AssetId becomes the AreaId of the sent entry; this class never assigns it, so it
        /// must be set from outside before a send.
        /// </summary>
        private Area _areaSelected;
        public Area AreaSelected
        {
            get => _areaSelected;
            set
            {
                Set(ref _areaSelected, value, nameof(AreaSelected));
            }
        }
        /// <summary>
        /// Set by SetProductionControlInfo when an existing entry is shown and cleared by
        /// ClearSelectedValues.
        /// </summary>
        private ProductionControlModel _productionControlSelected;
        public ProductionControlModel ProductionControlSelected
        {
            get => _productionControlSelected;
            set
            {
                Set(ref _productionControlSelected, value, nameof(ProductionControlSelected));
            }
        }

        /// <summary>
        /// When true, GoBack leaves the page at once without the exit confirmation.
        /// </summary>
        private bool _onlyRead;
        public bool OnlyRead
        {
            get => _onlyRead;
            set
            {
                Set(ref _onlyRead, value, nameof(OnlyRead));
            }
        }

        /// <summary>
        /// Gates the equipment popup and photo removal, and is copied onto each file loaded by
        /// GetFiles.
        /// </summary>
        private bool _editIsVisible;
        public bool EditIsVisible
        {
            get => _editIsVisible;
            set
            {
                Set(ref _editIsVisible, value, nameof(EditIsVisible));
            }
        }

        private bool _loadingFiles;
        public bool LoadingFiles
        {
            get => _loadingFiles;
            set
            {
                Set(ref _loadingFiles, value, nameof(LoadingFiles));
            }
        }

        #endregion

        #region Command Interfaces

        public ICommand GoBackCommand { get; set; }
        public ICommand AttachmentTappedCommand { get; set; }
        public ICommand CameraTappedCommand { get; set; }
        public ICommand GalleryTappedCommand { get; set; }
        public ICommand ViewImageCommand { get; set; }
        public ICommand RemovePhotoAttachmentCommand { get; set; }
        public ICommand SendCommand { get; set; }
        public ICommand OpenEquipmentPopup { get; set; }

        #endregion

        /// <summary>
        /// Collections start empty rather than null so bindings, Files.Add and the LINQ calls in
        /// this class have something to work on before any data loads.
        /// </summary>
        public ProductionControlViewModel()
        {
            Equipments = new ObservableCollection<Equipment>();
            Materials = new ObservableCollection<MaterialModel>();
            ActivityTypes = new ObservableCollection<ActivityType>();
            EquipmentTypes = new ObservableCollection<EquipmentType>();
            UnitTypes = new ObservableCollection<UnitModel>();
            UnionTypes = new ObservableCollection<UnionModel>();
            Files = new ObservableCollection<File>();

            GoBackCommand = new RelayCommand(GoBack);
            AttachmentTappedCommand = new RelayCommand(OnAttachmentTapped);
            CameraTappedCommand = new RelayCommand(async () => await OnCameraTapped());
            GalleryTappedCommand = new RelayCommand(async () => await OnGalleryTapped());
            ViewImageCommand = new RelayCommand<File>(async (File img) => await OnViewImage(img));
            RemovePhotoAttachmentCommand = new RelayCommand<File>(async (File img) => await OnRemovePhotoAttachment(img));
            OpenEquipmentPopup = new RelayCommand(OnOpenEquipmentPopup);
            SendCommand = new RelayCommand(OnSendTapped);

            // Another page can ask this form to close through the "GoBackInFlash" message, which
            // follows the same confirmation path as the back button.
            MessengerService.Subscribe<string>(this, "GoBackInFlash", (e) =>
            {
                GoBack();
            });

            // Reply from the equipment selector popup opened by OnOpenEquipmentPopup, carrying the
            // chosen PlannedAsset.
            MessengerService.Subscribe(this, "SelectedEquipment", (PlannedAsset e) =>
            {
                SelectedEquipment(e);
            });

            // The caption page sends the captioned file back here, which is the only place new
            // photos join Files.
            MessengerService.Subscribe<FileCaptionViewModel, File>(this, "UpdateFile", UpdateFile);
        }

        /// <summary>
        /// Runs the five lookup loaders at the same time and finishes when all of them have;
        /// equipment is not loaded here because it depends on the family chosen later.
        /// </summary>
        public async Task LoadData()
        {
            await Task.WhenAll(LoadUnitTypes(), LoadUnionTypes(), LoadActivityTypes(), GetEquipmentTypes(), LoadMaterials());
        }

        /// <summary>
        /// A null file is ignored, so the caption page can send nothing back without adding an
        /// empty attachment.
        /// </summary>
        private void UpdateFile(FileCaptionViewModel viewModel, File obj)
        {
            try
            {
                if (obj == null)
                {
                    return;
                }

                Files.Add(obj);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure with its own toast, for
        /// example a filled form with a quantity of 0 shows "EnterAmount" and sends nothing; a
        /// missing union is only reported while UnionIsVisible is true.
        /// </summary>
        public async void OnSendTapped()
        {
            try
            {
                // A tap arriving while a send is already in progress returns straight away; early
                // returns below still pass through the finally block, which clears the flag.
                if (SendingControl) return;

                SendingControl = true;

                if (ActivityTypeSelected == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectScope"));
                    return;
                }
                if (EquipmentTypeSelected == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectFamily"));
                    return;
                }
                if (EquipmentSelected == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectAEquipment"));
                    return;
                }
                // The HTML of a single empty paragraph counts as an empty description, like null
                // or "".
                if (string.IsNullOrEmpty(Description) || Description.Equals("<p><br></p>"))
                {
                    Toast.ShowToast(ResourceContainerService.GetString("EnterObservation"));
                    return;
                }
                if (MaterialSelected == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectMaterial"));
                    return;
                }
                if (QuantitySelected <= 0)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("EnterAmount"));
                    return;
                }
                if (UnitSelected == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectUnit"));
                    return;
                }

                if (UnionIsVisible && UnionSelected == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectUnion"));
                    return;
                }

                if (Files == null || !Files.Any())
                {
                    Toast.ShowToast(ResourceContainerService.GetString("NoAttachments"));
                    return;
                }

                // Project and company come from Settings, the area from AreaSelected, and the
                // title is copied from the chosen equipment's name.
                var productionControl = new ProductionControlModel
                {
                    ProjectId = Settings.ProjectSelected,
                    CompanyId = Settings.CompanyId,
                    AreaId = AreaSelected.AssetId,
                    AmbitId = ActivityTypeSelected.ActivityTypeId,
                    EquipmentId = EquipmentSelected.AssetId,
                    Title = EquipmentSelected.Name,
                    Observation = Description,
                    Quantity = QuantitySelected,
                    UnitId = UnitSelected.UnitId,
                    MaterialId = MaterialSelected.MaterialId,
                    Files = Files.ToList()
                };
                
                // The union id goes out only while the union picker is shown, so a union left over
                // from an earlier unit choice is not sent.
                if ((UnionIsVisible && UnionSelected != null))
                {
                    productionControl.UnionTypeId = UnionSelected.UnionTypeId;
                }
                
                ProductionControlModel resultProductionControl;

                // Online the entry is posted right away; offline the files are also serialized
                // into FilesString before the local save, so the queued record carries its
                // attachments.
                if (Resend.Current.HasInternetConnection())
                {
                    Toast.Loading(true);
                    resultProductionControl = await ProductionControlService.PostProductionControls(productionControl).ConfigureAwait(false);
                    SendingControl = false;
                    // Either way the resend queue is asked to run, which picks up anything saved
                    // locally earlier.
                    TaskToResendQueue();
                }
                else
                {
                    productionControl.FilesString = JsonConvert.SerializeObject(Files.ToList());
                    resultProductionControl = await Task.Run(() => ProductionControlSqlService.SaveLocally(productionControl));
                    TaskToResendQueue();
                }

                // A null result, from the service or the local save, keeps the page open with its
                // attachments so the user can try again.
                if (resultProductionControl != null)
                {
                    Files = new ObservableCollection<File>();
                    // The awaits above use ConfigureAwait(false) and may resume off the UI thread,
                    // so navigation is dispatched to the main thread.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        await NavigationService.PopAsync();
                    });
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                SendingControl = false;
                Toast.Loading(false);
            }
        }

        /// <summary>
        /// Starts the shared resend queue only when it is not already running, so repeated sends do
        /// not start it twice.
        /// </summary>
        private void TaskToResendQueue()
        {
            if (!Resend.ResendIsRunning)
            {
                Resend.Current.TaskToResendQueue();
            }
        }

        /// <summary>
        /// Matches the popup's choice to the loaded list by AssetId; when nothing matches, the
        /// selection becomes null and the label returns to the placeholder.
        /// </summary>
        private void SelectedEquipment(PlannedAsset eq)
        {
            EquipmentSelected = Equipments.FirstOrDefault(e => e.AssetId == eq.AssetId);
        }

        /// <summary>
        /// Does nothing in read-only mode; otherwise it turns the current equipment list into
        /// PlannedAsset items for the popup, whose answer comes back through the
        /// "SelectedEquipment" message.
        /// </summary>
        private async void OnOpenEquipmentPopup()
        {
            if (!EditIsVisible) { return; }

            var parameters = new ObservableCollection<PlannedAsset>(new Equipment().ToPlannedAssets(Equipments.ToList()));
            await NavigationService.OpenModal(AppPages.EquipmentSelectorPopupPage, parameters);
        }

        /// <summary>
        /// Clears the current equipment, then filters every locally stored item down to the
        /// selected branch and family.
        /// </summary>
        public async Task GetEquipmentByBranchAndType()
        {
            try
            {
                if (EquipmentTypeSelected == null)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("SelectScope"));
                    return;
                }

                EquipmentSelected = null;

                // While equipment is still being saved locally the list is not read; a wait toast
                // shows and the old list stays.
                if (Settings.SavingEquipmentLocally)
                {
                    Toast.ShowToast(ResourceContainerService.GetString("WaitAMoment"));
                    return;
                }

                var allEquipment = await EquipmentSqlService.GetAll();
                var filteredEquipment = allEquipment.Where(e => e.BranchId == Settings.SelectedBranchId && e.EquipmentTypeId == EquipmentTypeSelected.EquipmentTypeId);

                // When no equipment matches, Equipments keeps its previous contents rather than
                // becoming empty.
                if (filteredEquipment != null && filteredEquipment.Any())
                {
                    Equipments = new ObservableCollection<Equipment>(filteredEquipment.ToList());
                }
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// The loading flag blocks a second concurrent load; a null result from the local table
        /// leaves the current list in place.
        /// </summary>
        public async Task LoadActivityTypes()
        {
            try
            {
                if (LoadingActivityTypes) return;

                LoadingActivityTypes = true;
                var types = await ActivityTypeSqlService.GetAll();

                if (types != null)
                {
                    ActivityTypes = new ObservableCollection<ActivityType>(types);
                }

                LoadingActivityTypes = false;
            }
            catch (Exception e)
            {

            }
            finally
            {
                LoadingActivityTypes = false;
            }
        }

        /// <summary>
        /// Same pattern as LoadActivityTypes: a flag guard, a read from the local table, and the
        /// old list kept on null, with the flag reset in finally.
        /// </summary>
        private async Task GetEquipmentTypes()
        {
            try
            {
                if (LoadingEquipmentTypes) return;

                LoadingEquipmentTypes = true;

                var types = await EquipmentTypeSqlService.GetAll();

                if (types == null)
                {
                    return;
                };

                EquipmentTypes = new ObservableCollection<EquipmentType>(types);
            }
            catch (Exception e)
            {

            }
            finally
            {
                LoadingEquipmentTypes = false;
            }
        }

        /// <summary>
        /// The source depends on Connectivity.NetworkAccess: the remote material service when it
        /// reports Internet, otherwise the local copy; a null from either leaves Materials as it
        /// was.
        /// </summary>
        public async Task LoadMaterials()
        {
            try
            {
                if (LoadingMaterials) return;

                var materials = new List<MaterialModel>();

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    materials = await PipemaxService.GetMaterial().ConfigureAwait(false);
                    if(materials != null)
                    {
                        Materials = new ObservableCollection<MaterialModel>(materials);
                    }
                   
                }
                else
                {
                    var localMaterials = await PipemaxSqlService.GetAll().ConfigureAwait(false);
                    if (localMaterials != null) 
                    {
                        Materials = new ObservableCollection<MaterialModel>(localMaterials);
                    }
                }

                LoadingMaterials = false;
            }
            catch (Exception e)
            {
                // ignored
            }
            finally
            {
                LoadingMaterials = false;
            }
        }

        /// <summary>
        /// Reads units only from local storage and sets the loading flag with no re-entrance check;
        /// the flag is cleared in finally.
        /// </summary>
        private async Task LoadUnitTypes()
        {
            try
            {
                LoadingUnitTypes = true;

                var unitTypes = await UnitsSqlService.GetAllUnits();

                if (unitTypes == null)
                {
                    return;
                }

                UnitTypes = new ObservableCollection<UnitModel>(unitTypes);
            }
            catch (Exception e)
            {
                // ignored
            }
            finally
            {
                LoadingUnitTypes = false;
            }
        }

        /// <summary>
        /// Union types come from the remote service when Connectivity reports Internet and from
        /// local storage otherwise.
        /// </summary>
        private async Task LoadUnionTypes()
        {
            try
            {
                LoadingUnionTypes = true;

                List<UnionModel> uniontTypes = new List<UnionModel>();

                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    uniontTypes = await UnionTypesService.GetUnionTypes().ConfigureAwait(false);
                    // A null result returns early and keeps the old list.
                    if (uniontTypes == null)
                    {
                        return;
                    }
                }

                else
                {
                    uniontTypes = await UnionsSqlService.GetAllUnions();
                    if (uniontTypes == null)
                    {
                        return;
                    }
                }

                UnionTypes = new ObservableCollection<UnionModel>(uniontTypes);
                LoadingUnionTypes = false;
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// The union picker appears for the unit whose lowercase name is "pulgada" or whose UnitId
        /// is 5, and hides for any other unit or for null.
        /// </summary>
        private void CheckUnitSelected()
        {
            if (UnitSelected?.UnitName.ToLower() == "pulgada" || UnitSelected?.UnitId == 5)
            {
                UnionIsVisible = true;
            }
            else
            {
                UnionIsVisible = false;
            }
        }

        /// <summary>
        /// IsBusy stops a second confirmation dialog from opening while one is on screen.
        /// </summary>
        private async void GoBack()
        {
            try
            {
                if (IsBusy) { return; }

                // Read-only views have nothing to lose, so they close without asking.
                if (OnlyRead)
                {
                    await NavigationService.PopAsync();
                    return;
                }

                MessengerService.Unsubscribe<string>(this, "GoBackInFlash");

                IsBusy = true;
                var confirmed = await Toast.ShowConfirmDialog(ResourceContainerService.GetString("Back"), ResourceContainerService.GetString("ConfirmExitFromRedaction"));
                IsBusy = false;

                // Only a confirmed exit clears the form before the page is popped; a cancelled
                // dialog leaves every value in place.
                if (confirmed)
                {
                    ClearSelectedValues();
                    await NavigationService.PopAsync();
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Resets the form's choices and text. Equipment, area and files are left as they are.
        /// Setting UnitSelected to null also hides the union picker, and setting the family to null
        /// starts no equipment reload.
        /// </summary>
        private void ClearSelectedValues()
        {
            ProductionControlSelected = null;
            Description = null;
            QuantitySelected = 0;
            ActivityTypeSelected = null;
            MaterialSelected = null;
            UnitSelected = null;
            EquipmentTypeSelected = null;
            UnionSelected = null;
        }

        /// <summary>
        /// Clears the form first so no value from an earlier entry is left behind, then copies the
        /// entry's fields into the bindings.
        /// </summary>
        public void SetProductionControlInfo(ProductionControlModel p)
        {
            try
            {
                ClearSelectedValues();
                ProductionControlSelected = p;

                Description = p.Observation;
                QuantitySelected = p.Quantity;
                ActivityTypeSelected = p.Ambit;
                MaterialSelected = p.Material;
                // The unit setter computes UnionIsVisible from the unit here; the union block
                // below can override it.
                UnitSelected = p.Unit;

                if (p.Equipment != null)
                {
                    // Setting the family also starts the background equipment reload, which clears
                    // EquipmentSelected.
                    EquipmentTypeSelected = p.Equipment.EquipmentType;
                    // An empty equipment name shows the placeholder text instead.
                    EquipmentNameSelected = p.Equipment.Name == string.Empty ? ResourceContainerService.GetString("SelectAEquipment") : p.Equipment.Name;
                }

                // When the entry has a union id but no union object, it is looked up in the loaded
                // UnionTypes by UnionTypeId, so LoadData must have finished for the match to
                // succeed.
                if (p.UnionTypeId != null)
                {
                    if (p.UnionType == null)
                    {
                        UnionSelected = UnionTypes.FirstOrDefault(uo => uo.UnionTypeId == p.UnionTypeId);
                    }

                    else
                    {
                        UnionSelected = p.UnionType;
                    }

                    // The picker is shown whenever a union was resolved, whatever unit is
                    // selected; if the id finds no match it is hidden.
                    UnionIsVisible = UnionSelected != null;
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Fetches the attachments of an existing entry by its ProductionControlId; the flag stops
        /// overlapping fetches, and a null result keeps the current Files.
        /// </summary>
        public async Task GetFiles(ProductionControlModel p)
        {
            try
            {
                if (LoadingFiles) return;

                LoadingFiles = true;
                var files = await ProductionControlService.GetProductionControlFiles(p.ProductionControlId);

                if (files == null) { return; }

                // Each file takes the view's EditIsVisible so per-file controls such as removal
                // follow the page's edit mode.
                files.ForEach(x => x.EditIsVisible = EditIsVisible);
                Files = files == null ? new ObservableCollection<File>() : new ObservableCollection<File>(files);
            }
            catch (Exception e)
            {
                LoadingFiles = false;
            }
            finally
            {
                LoadingFiles = false;
            }
        }

        #region Camera Gallery

        /// <summary>
        /// Toggles the camera and gallery buttons between shown and hidden.
        /// </summary>
        public void OnAttachmentTapped()
        {
            ShowAttachmentButtons = !ShowAttachmentButtons;
        }

        /// <summary>
        /// A cancelled capture returns null and leaves the form unchanged; otherwise the photo is
        /// wrapped as a production control file and sent to the caption page.
        /// </summary>
        public async Task OnCameraTapped()
        {
            try
            {
                var img = await CrossMediaService.TakePhotoAsync("images", 80, Settings.CompressionQuality, "name.png");

                if (img == null) return;

                BytesImage = img;
                File = ProcessFile(BytesImage, "ProductionControlFile", EntityEnum.ProductionControl.ToString());
                NavigateToFileCaptionPage(File);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Same flow as OnCameraTapped, with the image picked from the gallery.
        /// </summary>
        public async Task OnGalleryTapped()
        {
            try
            {
                var img = await CrossMediaService.PickPhotoAsync(80, Settings.CompressionQuality);

                if (img == null) return;

                BytesImage = img;
                File = ProcessFile(BytesImage, "ProductionControlFile", EntityEnum.ProductionControl.ToString());
                NavigateToFileCaptionPage(File);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Marks the file as editable and opens the caption page, then hands the file over through
        /// the "NavigateToFileCaptionPage" message instead of a navigation parameter.
        /// </summary>
        private void NavigateToFileCaptionPage(File file)
        {
            try
            {
                file.EditIsVisible = true;
                NavigationService.NavigateTo(AppPages.FileCaptionPage);
                MessengerService.Send(this, "NavigateToFileCaptionPage", file);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Removal works only in edit mode and only after the user confirms a dialog that names the
        /// file.
        /// </summary>
        public async Task OnRemovePhotoAttachment(File img)
        {

            try
            {
                if (!EditIsVisible) { return; }
                if (img == null) { return; }

                // A short pause before the dialog opens.
                await Task.Delay(100);

                if (await Toast.ShowConfirmDialog(ResourceContainerService.GetString("DeleteFile"), ResourceContainerService.GetString("AreYouSureToDelete_") + img.Name))
                {
                    Files.Remove(img);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Images with bytes in memory open in the in-app image popup; images with only a URL open
        /// in a single-photo browser whose action button closes it; an image with neither shows
        /// nothing.
        /// </summary>
        public async Task OnViewImage(File img)
        {
            try
            {
                if (img == null) { return; }

                await Task.Delay(100);

                if (img.Data != null)
                {
                    var SelectedImages = new ObservableCollection<File>();
                    SelectedImages.Add(img);
                    
                    await NavigationService.OpenModal(AppPages.ImagePopup, img);
                }
                else if (!string.IsNullOrEmpty(img.Url))
                {
                    var photos = new List<Photo>();
                    photos.Add(new Photo() { URL = img.Url });
                    // EnableGrid is turned on even though the list holds one photo.
                    PhotoBrowser pb = new PhotoBrowser { Photos = photos, ActionButtonPressed = (int index) => PhotoBrowser.Close(), EnableGrid = true };
                    pb.Show();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }



        #endregion
    }
}

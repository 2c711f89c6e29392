/*
 * Lists an equipment's flashes filtered by type, handing over the type ids as a comma-separated
 * string through FlashTypeIds. The constructor subscribes to the equipment message and starts
 * loading the flash types without awaiting them. When the message arrives, Equipment is set,
 * Appearing runs and then LoadData.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Selnerex.Mobile.Core.Models;
using static Selnerex.Mobile.Core.Services.Context;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// Tracking of an equipment: its flashes of every type, or of the type picked. The equipment
    /// comes in the "EquipmentInTrackingPlan" message once the page is on screen.
    /// </summary>
    public class TrackingPlanViewModel : EquipmentFlashesViewModel
    {
        private ObservableCollection<FlashType> _flashesType;
        private FlashType _selectedFlashType;

        public TrackingPlanViewModel()
        {
            MessengerService.Subscribe<Equipment>(this, "EquipmentInTrackingPlan", async equipment =>
            {
                Equipment = equipment;
                Appearing();
                // Equipment is assigned before Appearing and LoadData, so both work with the newly
                // received equipment.
                await LoadData();
            });
            // Not awaited; LoadFlashTypes catches its own errors, so a failure only leaves
            // FlashesType unset.
            _ = LoadFlashTypes();
        }

        public ObservableCollection<FlashType> FlashesType
        {
            get => _flashesType;
            set => Set(ref _flashesType, value);
        }

        /// <summary>
        /// Picking a type lists that type only; "All" (id 0) lists every type again.
        /// </summary>
        public FlashType SelectedFlashType
        {
            get => _selectedFlashType;
            set => Set(ref _selectedFlashType, value, async () => await Reload());
        }

        /// <summary>
        /// With All (0), 3 and 5 loaded and nothing or All picked, this gives "3,5"; picking 5
        /// gives "5"; before the types load it gives an empty string.
        /// </summary>
        protected override string FlashTypeIds => SelectedFlashType != null && SelectedFlashType.FlashTypeId > 0
            ? SelectedFlashType.FlashTypeId.ToString()
            : string.Join(",", (FlashesType ?? new ObservableCollection<FlashType>()).Where(t => t.FlashTypeId > 0).Select(t => t.FlashTypeId));

        private async Task LoadFlashTypes()
        {
            try
            {
                var types = await FlashService.GetFlashTypes();
                if (types == null)
                {
                    return;
                }

                // The "All" entry has id 0, so the > 0 filter in FlashTypeIds leaves it out of the
                // joined ids.
                types.Insert(0, new FlashType { FlashTypeId = 0, Abbreviation = ResourceContainerService.GetString("All") });
                FlashesType = new ObservableCollection<FlashType>(types);
            }
            catch (UnauthorizedAccessException)
            {
                NavigationService.GoToLoginPage();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}

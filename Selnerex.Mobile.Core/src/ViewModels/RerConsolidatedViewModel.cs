using Selnerex.Mobile.Core.Enums;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The equipment's RER flashes.
    /// </summary>
    public class RerConsolidatedViewModel : EquipmentFlashesViewModel
    {
        protected override string FlashTypeIds => ((int)FlashTypeEnum.Rer).ToString();
    }
}

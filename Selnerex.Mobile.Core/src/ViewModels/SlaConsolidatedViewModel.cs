using Selnerex.Mobile.Core.Enums;

namespace Selnerex.Mobile.Core.ViewModels
{
    /// <summary>
    /// The equipment's SLA flashes.
    /// </summary>
    public class SlaConsolidatedViewModel : EquipmentFlashesViewModel
    {
        protected override string FlashTypeIds => ((int)FlashTypeEnum.Sla).ToString();
    }
}

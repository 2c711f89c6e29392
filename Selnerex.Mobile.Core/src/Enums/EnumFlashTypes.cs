namespace Selnerex.Mobile.Core.Enums
{
    /// <summary>
    /// The flash type ids behind the customer's consolidated lists: facility reports (RER),
    /// belt-conveyor reports (SLA) and the general inventory (GI); values as in FlashTypeEnum.
    /// </summary>
    public enum EnumFlashTypes
    {
        FacilityFlashList = FlashTypeEnum.Rer,
        BeltConveyorFlashList = FlashTypeEnum.Sla,
        GeneralInventoryFlashList = FlashTypeEnum.Gi
    }
}

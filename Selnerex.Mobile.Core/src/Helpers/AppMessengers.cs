namespace Selnerex.Mobile.Core.Helpers
{
    /// <summary>
    /// Message keys sent through the MessengerService between view models and pages.
    /// </summary>
    public static class AppMessengers
    {
        public const string SelectPlannedEquipment = "SelectPlannedEquipment";
        public const string SelectPlannedPart = "SelectPlannedPart";
        public const string SendSelectFlashItem = "SendSelectFlashItem";
        public const string SelectedPoint3d = "SelectedPoint3d";
    }
}

namespace Selnerex.Mobile.Core.Interfaces
{
    /// <summary>
    /// Marks a model that is stored in the device database.
    /// </summary>
    public interface IDatabaseEntity
    {
    }
}

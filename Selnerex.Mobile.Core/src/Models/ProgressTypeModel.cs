/*
 * Pairs an integer progress type id with its display name and background color.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class ProgressTypeModel
    {
        public int ProgressTypeId { get; set; }
        public string ProgressName { get; set; }
        public string BackgroundColor { get; set; }
    }
}

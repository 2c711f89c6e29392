using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// An inspection method (badge abbreviation and colour), cached on the device.
    /// </summary>
    public class InspectionMethod
    {
        [PrimaryKey]
        public int InspectionMethodId { get; set; }
        public string FullName { get; set; }
        public string Abbreviation { get; set; }
        public string Color { get; set; }
        public bool HasAttachmends { get; set; }
        public string AdvanceString { get; set; }
    }
}

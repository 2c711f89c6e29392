using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A kind of flash with its badge colours, cached on the device.
    /// </summary>
    public class FlashType
    {
        [PrimaryKey]
        public int FlashTypeId { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public string Color { get; set; }
        public string TextColor { get; set; }
    }
}

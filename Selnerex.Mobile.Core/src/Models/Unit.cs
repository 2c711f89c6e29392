/*
 * Numeric identifier paired with the unit's name, referenced by Coverage.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class Unit
    {
        public int UnitId { get; set; }
        public string UnitName { get; set; }
    }
}

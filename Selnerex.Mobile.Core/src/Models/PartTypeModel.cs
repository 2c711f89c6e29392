/*
 * Stores a part type in SQLite, keyed by its int PartTypeId.
 */
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class PartTypeModel
    {
        [PrimaryKey]
        public int PartTypeId { get; set; }
        public string PartTypeName { get; set; }
    }
}

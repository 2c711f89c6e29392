/*
 * Stores a Data string per TML point id under an auto-incremented key.
 */
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class TmlUpdate
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Data { get; set; }
        public string TmlPointId { get; set; }
    }
}

using System;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// Device copy of a sketch of a planned asset method, for inspecting offline: the method it belongs to and the
    /// whole File as JSON in FileString.
    /// </summary>
    public class SketchSql
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public Guid PlannedAssetMethodId { get; set; }
        public string FileString { get; set; }
    }
}

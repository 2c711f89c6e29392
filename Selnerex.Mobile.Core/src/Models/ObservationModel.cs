/*
 * Stores one observation row in SQLite under an auto-incremented int key, separate from its Guid
 * PlannedAssetMethodObservationId, tied to an employee and a planned asset method.
 */
using System;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class ObservationModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public Guid PlannedAssetMethodObservationId { get; set; }
        public DateTime DateTime { get; set; }
        public Guid EmployeeId { get; set; }
        public string Observation { get; set; }
        public Guid PlannedAssetMethodId { get; set; }
    }
}

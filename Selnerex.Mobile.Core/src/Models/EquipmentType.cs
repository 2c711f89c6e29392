using System;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A family (type) of equipment, cached on the device.
    /// </summary>
    public class EquipmentType
    {
        [PrimaryKey]
        public Guid EquipmentTypeId { get; set; }
        public string EquipmentTypeName { get; set; }
    }
}

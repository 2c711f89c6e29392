/*
 * One control entry of an RER: optional date, description and its own id.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class RerControlModel
    {
        public DateTime? Date { get; set; }
        public string Description { get; set; }
        public Guid ControlEquipmentRerId { get; set; }
    }
}

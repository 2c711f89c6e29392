/*
 * A progress row for one piece of equipment, with non-nullable area and planned asset ids and a
 * background color that marks completion.
 */
using System;
namespace Selnerex.Mobile.Core.Models
{
    public class WhatsHappeningGeyserModel
    {
        public Guid EquipmentId { get; set; }

        public string Name { get; set; }

        public string Tag { get; set; }

        public Area Area { get; set; }

        public Guid AreaId { get; set; }

        public EquipmentType EquipmentType { get; set; }

        public double Progress { get; set; }

        public double ProgressToBar => Progress/100;

        public double QuantityRer { get; set; }

        public double QuantitySla { get; set; }

        public Guid PlannedAsssetId { get; set; }

        public Status Status { get; set; }

        /// <summary>
        /// Only a Progress of exactly 100 gives green #64f473. Any other value, 99.9 and 100.5
        /// included, gives white #fff.
        /// </summary>
        public string BackgroundColor => Progress != 100 ? "#fff" : "#64f473";
    }
}

/*
 * Stores the planned TML of a planned asset method in SQLite: its row and column counts and the
 * measuring equipment and transducer details, plus a check on whether those details are filled in.
 */
using System;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class PlannedTml
    {
        [PrimaryKey]
        public Guid PlannedTmlId { get; set; }
        public int Rows { get; set; }
        public int Cols { get; set; }
        public Guid PlannedAssetMethodId { get; set; }
        public string MeasurementEquipment { get; set; }
        public string MeasurementEquipmentBrand { get; set; }
        public string MeasurementEquipmentModel { get; set; }
        public string MeasurementEquipmentSerie { get; set; }
        public string MeasurementEquipmentDiameterSensor { get; set; }
        public string TransducerBrand { get; set; }
        public string TransducerDiameter { get; set; }
        public string TransducerSerie { get; set; }
        /// <summary>
        /// True only when MeasurementEquipment, its Brand, Model and Serie, and TransducerBrand,
        /// TransducerDiameter and TransducerSerie all hold non-whitespace text.
        /// MeasurementEquipmentDiameterSensor takes no part, and a field of only spaces counts as
        /// empty.
        /// </summary>
        [Ignore]
        public bool IsEquipmentValuesValid => 
            !string.IsNullOrWhiteSpace(MeasurementEquipment) &&

            !string.IsNullOrWhiteSpace(MeasurementEquipmentBrand) &&
            !string.IsNullOrWhiteSpace(MeasurementEquipmentBrand) &&
            !string.IsNullOrWhiteSpace(MeasurementEquipmentModel) &&
            !string.IsNullOrWhiteSpace(MeasurementEquipmentSerie) &&
            
            !string.IsNullOrWhiteSpace(TransducerBrand) &&
            !string.IsNullOrWhiteSpace(TransducerDiameter) &&
            !string.IsNullOrWhiteSpace(TransducerSerie);

    }
}

/*
 * Holds one production control record stored in SQLite under ProductionControlId, with the related
 * ambit, equipment, union type, unit, material and files kept as unstored objects beside their id
 * columns. Date is kept as given and converted to local time only when DateToLocal is read.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class ProductionControlModel
    {
        [PrimaryKey]
        public Guid ProductionControlId { get; set; }
        public Guid ProjectId { get; set; }
        public Guid CompanyId { get; set; }
        public Guid AreaId { get; set; }
        public Guid AmbitId { get; set; }
        public DateTime Date { get; set; }
        public DateTime DateToLocal => Date.ToLocalTime();

        [Ignore]
        public ActivityType Ambit { get; set; }

        public Guid EquipmentId { get; set; }

        [Ignore]
        public Equipment Equipment { get; set; }


        public string Title { get; set; }
        /// <summary>
        /// Strips every tag-like run lazily, so "&lt;b&gt;Pump&lt;/b&gt; A" becomes "Pump A"; Title
        /// must be set before this is read.
        /// </summary>
        public string CleanedTitle => Regex.Replace(Title, "<.*?>", string.Empty);
        public string Observation { get; set; }
        public double Quantity { get; set; }
        public int UnitId { get; set; }
        public Guid? UnionTypeId { get; set; }

        [Ignore]
        public UnionModel UnionType { get; set; }

        [Ignore]
        public UnitModel Unit { get; set; }
        public Guid MaterialId { get; set; }

        [Ignore]
        public MaterialModel Material { get; set; }

        /// <summary>
        /// Files is skipped by the SQLite mapping while FilesString is a stored column hidden from
        /// JSON, so the table and the JSON payload each carry one of them.
        /// </summary>
        [Ignore]
        public List<File> Files { get; set; }
        [JsonIgnore]
        public string FilesString { get; set; }
    }
}

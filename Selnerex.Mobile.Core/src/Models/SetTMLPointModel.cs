/*
 * Stores one TML point value in SQLite under an auto-incremented Id, with the responsible pairs
 * kept as a string column.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class SetTMLPointModel
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public bool IsNoAcces { get; set; }
        public double Value { get; set; }
        public bool IsBaseline { get; set; }
        public Guid TmlId { get; set; }
        [Ignore]
        public List<ResponsibleId> ResponsibleIds { get; set; }
        public string ResponsibleIdsSerializated { get; set; }
    }

    public class ResponsibleId
    {
        public string EmployeeId { get; set; }
        public string PositionId { get; set; }
    }
}

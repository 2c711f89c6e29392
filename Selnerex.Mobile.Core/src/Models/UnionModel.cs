/*
 * Union type row keyed by UnionTypeId, which ProductionControlModel references through its
 * nullable UnionTypeId.
 */
using System;
using SQLite;

namespace Selnerex.Mobile.Core.Models
{
    public class UnionModel
    {
        [PrimaryKey]
        public Guid UnionTypeId
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }
    }
}

/*
 * Titles one row header at an ordered position within a planned asset method, under its own id.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class RowHeader
    {
        public Guid PlannedTmlRowHeaderId { get; set; }
        public Guid PlannedAssetMethodId { get; set; }
        public int RowHeaderPosition { get; set; }
        public string RowHeaderTitle { get; set; }
    }
}

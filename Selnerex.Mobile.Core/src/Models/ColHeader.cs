/*
 * Column header in a planned asset method's table, giving its position and title.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class ColHeader
    {
        public Guid PlannedTmlColHeaderId { get; set; }
        public Guid PlannedAssetMethodId { get; set; }
        public int ColHeaderPosition { get; set; }
        public string ColHeaderTitle { get; set; }
    }
}

using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// One page of a list: its items and the total number of items.
    /// </summary>
    public class DtoPaginated<T>
    {
        public List<T> Dtos { get; set; }
        public int QuantityItem { get; set; }
    }
}

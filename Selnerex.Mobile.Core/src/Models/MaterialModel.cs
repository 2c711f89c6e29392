using System;

namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A material that a production-control record can use.
    /// </summary>
    public class MaterialModel
    {
        public Guid MaterialId { get; set; }
        public string Name { get; set; }
    }
}

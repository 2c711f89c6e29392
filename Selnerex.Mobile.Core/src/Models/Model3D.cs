/*
 * Display settings for one model file in a 3D view: the file id, its opacity, and whether it is
 * visible and selected.
 */
using System;
namespace Selnerex.Mobile.Core.Models
{
    public class Model3D
    {
        public Guid fileId { get; set; }

        public double opacity { get; set; }

        public bool visible { get; set; }

        public bool selected { get; set; }
    }
}

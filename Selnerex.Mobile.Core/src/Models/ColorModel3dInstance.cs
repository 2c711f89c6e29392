/*
 * One instance of a 3D color model, linked by colorModel3dId. It carries its own description and
 * color, a status id, an optional result id, the matching lookup objects and an optional file.
 * Unlike in ColorModel3d, the status id here cannot be null.
 */
using System;

namespace Selnerex.Mobile.Core.Models
{
    public class ColorModel3dInstance
    {
        public Guid colorModel3dId { get; set; }
        public string description { get; set; }
        public int colorModel3dStatusId { get; set; }
        public ColorModel3DStatus colorModel3DStatus { get; set; }
        public string color { get; set; }
        public int? colorModel3dResultId { get; set; }
        public ColorModel3DResult colorModel3DResult { get; set; }
        public Guid? partIdcolorModel3dResultId { get; set; }
        public int? indexcolorModel3dResultId { get; set; }
        public Guid? fileId { get; set; }
        public File file { get; set; }
    }
}

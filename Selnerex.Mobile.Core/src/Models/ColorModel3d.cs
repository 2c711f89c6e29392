/*
 * 3D color model entry that is itself a File and also holds a separate file reference and fileId.
 * Two Position values a and b, together with radius, height and zIndex, give its placement values.
 * The nullable status, result and type ids tie it to ColorModel3DStatus, ColorModel3DResult and
 * ColorModel3DType, and the matching objects are carried alongside. Instances lists per-instance
 * entries that have their own status and result.
 */
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class ColorModel3d : File
    {
        public Guid colorModel3dId { get; set; }
        public Position a { get; set; }
        public Position b { get; set; }
        public double radius { get; set; }
        public string color { get; set; }
        public double height { get; set; }
        public Guid projectId { get; set; }
        public Guid assetId { get; set; }
        public File file { get; set; }
        public int? colorModel3dStatusId { get; set; }
        public int? colorModel3dResultId { get; set; }
        public string colorModel3dStatusColor { get; set; }
        public int? colorModel3dTypeId { get; set; }
        public double zIndex { get; set; }
        public bool isChangeColor { get; set; }
        public int? colorType { get; set; }
        public ColorModel3DType colorModel3DType { get; set; }
        public ColorModel3DResult colorModel3DResult { get; set; }
        public string description { get; set; }
        public ColorModel3DStatus colorModel3DStatus { get; set; }
        public Guid? fileId { get; set; }
        public List<ColorModel3dInstance> instances { get; set; }
    }
}

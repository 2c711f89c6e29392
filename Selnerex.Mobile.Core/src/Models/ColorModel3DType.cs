/*
 * SQLite row for a 3D color model type, keyed by colorModel3dTypeId, with an optional project id
 * and an equipment id. The file, project, nested type and instances are [Ignore], so only the
 * scalar columns are stored.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class ColorModel3DType
    {
        [PrimaryKey, Unique]
        public int colorModel3dTypeId { get; set; }
        public string name { get; set; }
        [Ignore]
        public File file { get; set; }
        public Guid? projectId { get; set; }
        [Ignore]
        public virtual Project project { get; set; }
        public Guid equipmentId { get; set; }
        [Ignore]
        public virtual ColorModel3DType colorModel3DType { get; set; }
        [Ignore]
        public List<ColorModel3dInstance> instances { get; set; }
    }
}

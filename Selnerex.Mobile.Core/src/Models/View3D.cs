/*
 * A saved 3D view of an asset within a project. It holds a name and display order, the camera and
 * target point, the models shown with their display settings, text commentaries and color
 * settings.
 */
using System;
using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Models
{
    public class View3D
    {
        public Guid view3dId { get; set; }

        public Guid projectId { get; set; }

        public Guid assetId { get; set; }

        public string name { get; set; }

        public int order { get; set; }

        public Camera camera { get; set; }

        public Point3D target { get; set; }

        public List<Model3D> models { get; set; }

        public List<string> commentaries { get; set; }

        public List<ColorModel3d> view3DColorModels { get; set; }
    }
}

/*
 * Camera state for a 3D view: position and rotation as 3D points, plus a zoom value.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class Camera
    {
        public Point3D position { get; set; }

        public double zoom { get; set; }

        public Point3D rotation { get; set; }
    }
}

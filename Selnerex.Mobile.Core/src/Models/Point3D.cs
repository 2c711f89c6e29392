namespace Selnerex.Mobile.Core.Models
{
    /// <summary>
    /// A point or vector of the 3D viewer (camera position, rotation, target).
    /// </summary>
    public class Point3D
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }
    }
}

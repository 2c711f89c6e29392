/*
 * Holds the x, y and z coordinates of a point as doubles.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class Position
    {
        public double x { get; set; }
        public double y { get; set; }
        public double z { get; set; }
    }
}

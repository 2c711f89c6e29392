/*
 * Result category for 3D color models, with an id, a name and a color string.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class ColorModel3DResult
    {
        public int colorModel3dResultId { get; set; }
        public string name { get; set; }
        public string color { get; set; }
    }
}

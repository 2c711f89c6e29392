/*
 * Status category for 3D color models, with an id, a name and a color string.
 */
namespace Selnerex.Mobile.Core.Models
{
    public class ColorModel3DStatus
    {
        public int colorModel3dStatusId { get; set; }
        public string name { get; set; }
        public string color { get; set; }
    }
}

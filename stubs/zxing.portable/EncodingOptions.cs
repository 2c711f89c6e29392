// Stands in for zxing.portable's ZXing.Common.EncodingOptions: the size a barcode is encoded at.
// ZXing.Net.Mobile.Forms hands these values on to the served ZXing.Net's own EncodingOptions.
namespace ZXing.Common
{
    /// <summary>
    /// Size of the encoded barcode image, in pixels.
    /// </summary>
    public class EncodingOptions
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}

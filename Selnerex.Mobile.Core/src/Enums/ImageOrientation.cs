/*
 * Image orientations numbered like the EXIF Orientation tag values 1 to 8, with 0 meaning
 * undefined.
 */
namespace Selnerex.Mobile.Core.Enums
{
    public enum ImageOrientation
    {
        Undefined = 0,
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Transpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8
    }
}

// Stands in for FFImageLoading.Transformations' CircleTransformation: it names the crop to a circle
// that the platform applies when drawing (avatars); nothing is drawn here.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Crops the image to a circle.
    /// </summary>
    public class CircleTransformation : ITransformation
    {
        public string Key => "CircleTransformation";
    }
}

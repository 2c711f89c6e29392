using System.Threading.Tasks;
using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Loads an image source for a view that draws it itself (SvgImageHelper).
    /// </summary>
    public interface IImageSourceHandler
    {
        Task<bool> LoadImageAsync(ImageSource imagesource, float scale);
    }
}

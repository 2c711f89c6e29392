/*
 * Takes or picks a photo and returns its bytes, sized and compressed by the given int settings.
 * Taking a photo also needs a directory, and the name defaults to name.png.
 */
using System.Threading.Tasks;

namespace Selnerex.Mobile.Core.Services
{
    public interface ICrossMediaService
    {
		Task<byte[]> TakePhotoAsync(string directory, int customPhotoSize, int compressionQuality, string name = "name.png");

		Task<byte[]> PickPhotoAsync(int customPhotoSize, int compressionQuality);
    }
}

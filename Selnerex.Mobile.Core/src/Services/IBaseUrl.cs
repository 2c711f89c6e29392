namespace Selnerex.Mobile.Core.Services
{
    /// <summary>
    /// The folder of the app's bundled web files (the 3D viewer's page), given by the platform.
    /// </summary>
    public interface IBaseUrl
    {
        string Get();
    }
}

using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Frame whose border and corners the platform renderer draws.
    /// </summary>
    public class CustomFrame : Frame
    {
    }
}

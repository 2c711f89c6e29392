using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Editor drawn without the platform underline.
    /// </summary>
    public class CustomEditor : Editor
    {
    }
}

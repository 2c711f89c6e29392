using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Entry drawn without the platform underline.
    /// </summary>
    public class CustomEntry : Entry
    {
    }
}

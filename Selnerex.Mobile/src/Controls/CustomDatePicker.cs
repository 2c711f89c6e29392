using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Date picker drawn without the platform underline.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
    }
}

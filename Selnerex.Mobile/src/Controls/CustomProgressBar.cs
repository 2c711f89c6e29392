using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Progress bar whose height and colours the platform renderer sets.
    /// </summary>
    public class CustomProgressBar : ProgressBar
    {
    }
}

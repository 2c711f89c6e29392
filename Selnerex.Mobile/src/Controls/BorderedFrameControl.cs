using Xamarin.Forms;

namespace Selnerex.Mobile.Controls
{
    /// <summary>
    /// Rounded, grey-bordered frame without shadow that wraps one input of a form.
    /// </summary>
    public class BorderedFrameControl : Frame
    {
        public BorderedFrameControl()
        {
            BorderColor = Color.FromHex("#E6E8EE");
            CornerRadius = 5;
            HasShadow = false;
            Padding = new Thickness(10, 0);
        }
    }
}

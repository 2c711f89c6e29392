// Stands in for the TouchEffect package's TouchEff: an effect on a tile that raises Completed when
// the tile is tapped (the host taps it through RaiseCompleted), and the tile's regular and pressed
// background colours; the regular one is the tile's background.
using TouchEffect.Delegates;
using TouchEffect.EventArgs;
using Xamarin.Forms;

namespace TouchEffect.EventArgs
{
    /// <summary>
    /// A finished touch.
    /// </summary>
    public class TouchCompletedEventArgs : System.EventArgs
    {
        public TouchCompletedEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; }
    }
}

namespace TouchEffect.Delegates
{
    /// <summary>
    /// Handles TouchEff.Completed.
    /// </summary>
    public delegate void TouchCompletedHandler(VisualElement sender, TouchCompletedEventArgs args);
}

namespace TouchEffect
{
    /// <summary>
    /// Makes a view react to touches.
    /// </summary>
    public class TouchEff : RoutingEffect
    {
        public static readonly BindableProperty RegularBackgroundColorProperty =
            BindableProperty.CreateAttached("RegularBackgroundColor", typeof(Color), typeof(TouchEff), Color.Default,
                propertyChanged: (b, o, n) => { if (b is VisualElement view) view.BackgroundColor = (Color)n; });
        public static readonly BindableProperty PressedBackgroundColorProperty =
            BindableProperty.CreateAttached("PressedBackgroundColor", typeof(Color), typeof(TouchEff), Color.Default);

        public TouchEff() : base("TouchEffect.TouchEff")
        {
        }

        public event TouchCompletedHandler Completed;

        public static Color GetRegularBackgroundColor(BindableObject bindable) => (Color)bindable.GetValue(RegularBackgroundColorProperty);

        public static void SetRegularBackgroundColor(BindableObject bindable, Color value) => bindable.SetValue(RegularBackgroundColorProperty, value);

        public static Color GetPressedBackgroundColor(BindableObject bindable) => (Color)bindable.GetValue(PressedBackgroundColorProperty);

        public static void SetPressedBackgroundColor(BindableObject bindable, Color value) => bindable.SetValue(PressedBackgroundColorProperty, value);

        /// <summary>
        /// A finished tap on sender, the view holding this effect.
        /// </summary>
        public void RaiseCompleted(VisualElement sender)
        {
            Completed?.Invoke(sender, new TouchCompletedEventArgs(null));
        }
    }
}

// Stands in for Syncfusion's SfButton: a tappable text (the host taps it like any tappable element);
// a checkable one flips IsChecked on each tap, before Clicked. The colours are the platform's to draw.
using System;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    /// <summary>
    /// A button that can stay pressed.
    /// </summary>
    public class SfButton : ContentView
    {
        private readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };

        public SfButton()
        {
            Content = _label;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                if (IsCheckable)
                    IsChecked = !IsChecked;
                Clicked?.Invoke(this, EventArgs.Empty);
            };
            GestureRecognizers.Add(tap);
        }

        public event EventHandler Clicked;

        public string Text
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        public double FontSize
        {
            get { return _label.FontSize; }
            set { _label.FontSize = value; }
        }

        public Color TextColor
        {
            get { return _label.TextColor; }
            set { _label.TextColor = value; }
        }

        public FontAttributes FontAttributes
        {
            get { return _label.FontAttributes; }
            set { _label.FontAttributes = value; }
        }

        public Color PressedBackgroundColor { get; set; }

        public bool IsCheckable { get; set; }

        public bool IsChecked { get; set; }

        public Thickness CornerRadius { get; set; }
    }
}

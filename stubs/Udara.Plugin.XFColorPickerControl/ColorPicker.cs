// Stands in for Udara.Plugin.XFColorPickerControl's ColorPicker: a colour spectrum (drawn by the
// platform) with its settings; the colour under the pointer is PickedColor, and each new one
// raises PickedColorChanged (the host picks by setting PickedColor).
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Udara.Plugin.XFColorPickerControl
{
    /// <summary>
    /// The direction the base colours run in.
    /// </summary>
    public enum ColorFlowDirection
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// How tints and shades are laid over the base colours.
    /// </summary>
    public enum ColorSpectrumStyle
    {
        HueOnlyStyle,
        HueToShadeStyle,
        ShadeToHueStyle,
        HueToTintStyle,
        TintToHueStyle,
        TintToHueToShadeStyle,
        ShadeToHueToTintStyle
    }

    /// <summary>
    /// Picks a colour from a spectrum.
    /// </summary>
    public class ColorPicker : ContentView
    {
        public static readonly BindableProperty PickedColorProperty =
            BindableProperty.Create(nameof(PickedColor), typeof(Color), typeof(ColorPicker), Color.Default,
                propertyChanged: (b, o, n) => ((ColorPicker)b).PickedColorChanged?.Invoke(b, (Color)n));

        public event EventHandler<Color> PickedColorChanged;

        public Color PickedColor
        {
            get { return (Color)GetValue(PickedColorProperty); }
            set { SetValue(PickedColorProperty, value); }
        }

        public IEnumerable<string> BaseColorList { get; set; }
        public ColorFlowDirection ColorFlowDirection { get; set; }
        public ColorSpectrumStyle ColorSpectrumStyle { get; set; }
        public double PointerRingBorderUnits { get; set; }
        public double PointerRingDiameterUnits { get; set; }
        public double PointerRingPositionXUnits { get; set; }
        public double PointerRingPositionYUnits { get; set; }
    }
}

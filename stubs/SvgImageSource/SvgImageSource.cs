// Stands in for Xamarin.Forms.Svg's SvgImageSource: an image source naming an SVG file kept as an
// embedded resource of the assembly given to RegisterAssembly, drawn at Width x Height (the
// drawing is the platform's; here the source is only kept).
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Xamarin.Forms.Svg
{
    /// <summary>
    /// An SVG image (tab icons).
    /// </summary>
    public class SvgImageSource : ImageSource
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(string), typeof(SvgImageSource), null);
        public static readonly BindableProperty WidthProperty =
            BindableProperty.Create(nameof(Width), typeof(double), typeof(SvgImageSource), 0d);
        public static readonly BindableProperty HeightProperty =
            BindableProperty.Create(nameof(Height), typeof(double), typeof(SvgImageSource), 0d);

        /// <summary>The assembly whose embedded resources hold the SVG files.</summary>
        public static Assembly ResourceAssembly { get; private set; }

        /// <summary>The file name of the SVG, e.g. "bottombar_home.svg".</summary>
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public override bool IsEmpty => string.IsNullOrEmpty(Source);

        /// <summary>
        /// Names the assembly that holds the SVG resources (the caller's when none is given).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterAssembly(Assembly typeHavingResource = null)
        {
            ResourceAssembly = typeHavingResource ?? Assembly.GetCallingAssembly();
        }
    }
}

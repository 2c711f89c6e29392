// Stands in for FFImageLoading's CachedImage and SvgCachedImage: an image view holding its source,
// placeholder, aspect and transformations. The drawing is the platform's; what is done here is the
// load: a stream or file source is read (SkiaSharp) for its original size, and Success is raised
// with it on the main thread, as the package does once the image has loaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using SkiaSharp;
using Xamarin.Forms;

namespace FFImageLoading
{
    /// <summary>
    /// Keeps the FFImageLoading namespace, which NegativePage imports; nothing of it is called.
    /// </summary>
    internal static class ImageService
    {
    }
}

namespace FFImageLoading.Work
{
    /// <summary>
    /// A change made to the image before it is shown (CircleTransformation).
    /// </summary>
    public interface ITransformation
    {
        string Key { get; }
    }

    /// <summary>
    /// What the load found out about the image.
    /// </summary>
    public class ImageInformation
    {
        public int OriginalWidth { get; set; }
        public int OriginalHeight { get; set; }
    }
}

namespace FFImageLoading.Forms
{
    /// <summary>
    /// The arguments of CachedImage's events.
    /// </summary>
    public static class CachedImageEvents
    {
        /// <summary>
        /// The image loaded.
        /// </summary>
        public class SuccessEventArgs : EventArgs
        {
            public SuccessEventArgs(ImageInformation imageInformation)
            {
                ImageInformation = imageInformation;
            }

            public ImageInformation ImageInformation { get; }
        }
    }

    /// <summary>
    /// An image view that loads its Source in the background.
    /// </summary>
    public class CachedImage : View
    {
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage), null,
                propertyChanged: (b, o, n) => ((CachedImage)b).Load((ImageSource)n));
        public static readonly BindableProperty LoadingPlaceholderProperty =
            BindableProperty.Create(nameof(LoadingPlaceholder), typeof(ImageSource), typeof(CachedImage), null);
        public static readonly BindableProperty AspectProperty =
            BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(CachedImage), Aspect.AspectFit);
        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);
        public static readonly BindableProperty LoadingDelayProperty =
            BindableProperty.Create(nameof(LoadingDelay), typeof(int), typeof(CachedImage), 0);

        public event EventHandler<CachedImageEvents.SuccessEventArgs> Success;

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource LoadingPlaceholder
        {
            get { return (ImageSource)GetValue(LoadingPlaceholderProperty); }
            set { SetValue(LoadingPlaceholderProperty, value); }
        }

        public Aspect Aspect
        {
            get { return (Aspect)GetValue(AspectProperty); }
            set { SetValue(AspectProperty, value); }
        }

        public bool DownsampleToViewSize
        {
            get { return (bool)GetValue(DownsampleToViewSizeProperty); }
            set { SetValue(DownsampleToViewSizeProperty, value); }
        }

        public int LoadingDelay
        {
            get { return (int)GetValue(LoadingDelayProperty); }
            set { SetValue(LoadingDelayProperty, value); }
        }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();

        /// <summary>
        /// Reads the source's size off the main thread and raises Success on it once the view is laid
        /// out; a source that can't be read (none, a URI, an SVG) raises nothing.
        /// </summary>
        private async void Load(ImageSource source)
        {
            try
            {
                var info = await Task.Run(() => ReadInformation(source));
                if (info == null || source != Source)
                    return;
                // The platform loads the image of a view on screen: not before the view's first layout.
                var loaded = new CachedImageEvents.SuccessEventArgs(info);
                EventHandler laidOut = null;
                laidOut = (s, e) =>
                {
                    SizeChanged -= laidOut;
                    Device.BeginInvokeOnMainThread(() => Success?.Invoke(this, loaded));
                };
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Width >= 0)
                        laidOut(this, EventArgs.Empty);
                    else
                        SizeChanged += laidOut;
                });
            }
            catch (Exception)
            {
            }
        }

        private static async Task<ImageInformation> ReadInformation(ImageSource source)
        {
            Stream stream = null;
            if (source is StreamImageSource streamSource)
                stream = await streamSource.Stream(CancellationToken.None);
            else if (source is FileImageSource fileSource && File.Exists(fileSource.File))
                stream = File.OpenRead(fileSource.File);
            if (stream == null)
                return null;
            using (stream)
            using (var codec = SKCodec.Create(stream))
            {
                if (codec == null)
                    return null;
                return new ImageInformation { OriginalWidth = codec.Info.Width, OriginalHeight = codec.Info.Height };
            }
        }
    }
}

namespace FFImageLoading.Svg.Forms
{
    /// <summary>
    /// A CachedImage that also takes SVG sources.
    /// </summary>
    public class SvgCachedImage : CachedImage
    {
    }
}

// Stands in for ZXing.Net.Mobile.Forms' ZXingBarcodeImageView: an Image whose Source is the
// QR code (the package's default format) of BarcodeValue, encoded by the served ZXing.Net at
// BarcodeOptions' size and drawn to a PNG with SkiaSharp.
extern alias zx;
using System.IO;
using SkiaSharp;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>
    /// Shows BarcodeValue as a QR code.
    /// </summary>
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeValueProperty =
            BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null,
                propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Regenerate());
        public static readonly BindableProperty BarcodeOptionsProperty =
            BindableProperty.Create(nameof(BarcodeOptions), typeof(EncodingOptions), typeof(ZXingBarcodeImageView), null,
                propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Regenerate());

        public string BarcodeValue
        {
            get { return (string)GetValue(BarcodeValueProperty); }
            set { SetValue(BarcodeValueProperty, value); }
        }

        public EncodingOptions BarcodeOptions
        {
            get { return (EncodingOptions)GetValue(BarcodeOptionsProperty); }
            set { SetValue(BarcodeOptionsProperty, value); }
        }

        private void Regenerate()
        {
            if (string.IsNullOrEmpty(BarcodeValue))
            {
                Source = null;
                return;
            }
            var options = BarcodeOptions ?? new EncodingOptions();
            // The format is always QR_CODE in this stub, unlike the package's view, whose
            // BarcodeFormat property chooses it; this stub has no such property.
            var matrix = new zx::ZXing.MultiFormatWriter().encode(BarcodeValue, zx::ZXing.BarcodeFormat.QR_CODE, options.Width, options.Height);
            byte[] png;
            using (var bitmap = new SKBitmap(matrix.Width, matrix.Height))
            {
                for (int y = 0; y < matrix.Height; y++)
                    for (int x = 0; x < matrix.Width; x++)
                        bitmap.SetPixel(x, y, matrix[x, y] ? SKColors.Black : SKColors.White);
                using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                    png = data.ToArray();
            }
            Source = ImageSource.FromStream(() => new MemoryStream(png));
        }
    }
}

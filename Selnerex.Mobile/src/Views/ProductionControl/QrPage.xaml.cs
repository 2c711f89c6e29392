/*
 * Renders the page's Container view to an image when the button is clicked, fits and centres that
 * image on a single A5 PDF page, then requests storage write permission and passes the PDF bytes
 * to a platform file service that saves and opens them. The view model given to the constructor
 * becomes the page's binding context.
 */
using Selnerex.Mobile.Core.Helpers;
using Selnerex.Mobile.Core.Services;
using Selnerex.Mobile.Core.ViewModels.ProductionControl;
using ImageFromXamarinUI;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;
using System;
using System.ComponentModel;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Common;

namespace Selnerex.Mobile.Views.ProductionControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrPage : ContentPage
    {
        public QrPage(QrViewModel vm)
        {
            InitializeComponent();

            this.BindingContext = vm;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            var stream = await Container.CaptureImageAsync(Color.White);
            CreatePDF(stream);
        }

        private async void CreatePDF(System.IO.Stream imageStream)
        {
            // A failed or empty capture ends here, so no document is built or saved.
            if (imageStream == null) return;

            //Create a new PDF document
            PdfDocument document = new PdfDocument();
            //set margins to 10 for all entries in page
            document.PageSettings.Margins.All = 10;
            //Add a page
            PdfPage page = document.Pages.Add();
            //Create PDF graphics for the page
            PdfGraphics graphics = page.Graphics;
            //Set the standard page size to A5.
            document.PageSettings.Size = PdfPageSize.A5;
            PdfBitmap image = new PdfBitmap(imageStream);

            float width = page.Graphics.ClientSize.Width;
            float height = page.Graphics.ClientSize.Height;
            float imgWidth = image.Width;
            float imgHeight = image.Height;

            // Scaling is done width first, then height, dividing both sides by the same factor to
            // keep the aspect ratio; for example, with an 800x600 image and a 400-wide client
            // area, the first step gives 400x300. Images smaller than the area are not enlarged.
            if (imgWidth > width)
            {
                float differenceFactor = imgWidth / width;
                imgWidth = width;
                imgHeight = imgHeight / differenceFactor;
            }

            if (imgHeight > height)
            {
                float differenceFactor = imgHeight / height;
                imgHeight = height;
                imgWidth = imgWidth / differenceFactor;
            }

            // Half of the leftover space on each axis centres the image in the client area.
            float ax = (width - imgWidth) / 2;
            float ay = (height - imgHeight) / 2;
            graphics.DrawImage(image, ax, ay, imgWidth, imgHeight);

            //Save the PDF stream
            MemoryStream stream = new MemoryStream();
            document.Save(stream);
            //Close the document
            document.Close(true);

            await PermissionsHelper.CheckAndRequestStorageWritePermission();

            // The file name embeds the current local time as day-month-year with a 12-hour clock.
            await DependencyService.Get<IFilePlatformService>().SaveDocumentAndOpen("QR-" + DateTime.Now.ToString("dd-MM-yyyy(hh:mm:ss)") + ".pdf", stream);
        }
    }
}

// Stands in for Syncfusion.Pdf (PdfDocument, its pages and images): what is drawn on the pages is
// kept, and Save writes it as a real PDF through the served PdfSharpCore. Units are points; a
// page's client area is its size less the margins, and drawing positions are taken within it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PdfSharpCore.Drawing;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Pdf.Graphics
{
    /// <summary>
    /// Page margins.
    /// </summary>
    public class PdfMargins
    {
        public float Left { get; set; } = 40;
        public float Top { get; set; } = 40;
        public float Right { get; set; } = 40;
        public float Bottom { get; set; } = 40;

        /// <summary>Sets the four margins.</summary>
        public float All
        {
            set { Left = Top = Right = Bottom = value; }
        }
    }

    /// <summary>
    /// Standard page sizes.
    /// </summary>
    public static class PdfPageSize
    {
        public static readonly SizeF A4 = new SizeF(595, 842);
        public static readonly SizeF A5 = new SizeF(420, 595);
    }

    /// <summary>
    /// An image to draw on a page.
    /// </summary>
    public abstract class PdfImage
    {
        internal byte[] Data { get; set; }
        /// <summary>The image's size in pixels.</summary>
        public int Width { get; protected set; }
        public int Height { get; protected set; }
    }

    /// <summary>
    /// A raster image (PNG, JPEG...) read from a stream.
    /// </summary>
    public class PdfBitmap : PdfImage
    {
        public PdfBitmap(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                Data = copy.ToArray();
            }
            using (var image = XImage.FromStream(() => new MemoryStream(Data)))
            {
                Width = image.PixelWidth;
                Height = image.PixelHeight;
            }
        }
    }

    /// <summary>
    /// Draws on a page.
    /// </summary>
    public class PdfGraphics
    {
        private readonly PdfPage _page;

        internal PdfGraphics(PdfPage page)
        {
            _page = page;
        }

        internal List<Action<XGraphics, PdfMargins>> Drawings { get; } = new List<Action<XGraphics, PdfMargins>>();

        /// <summary>The page's size less its margins.</summary>
        public SizeF ClientSize
        {
            get
            {
                var settings = _page.Document.PageSettings;
                var margins = settings.Margins;
                return new SizeF(settings.Size.Width - margins.Left - margins.Right, settings.Size.Height - margins.Top - margins.Bottom);
            }
        }

        /// <summary>
        /// Draws the image at (x, y) of the client area, width x height points large.
        /// </summary>
        public void DrawImage(PdfImage image, float x, float y, float width, float height)
        {
            var data = image.Data;
            Drawings.Add((gfx, margins) =>
            {
                using (var xImage = XImage.FromStream(() => new MemoryStream(data)))
                    gfx.DrawImage(xImage, margins.Left + x, margins.Top + y, width, height);
            });
        }
    }
}

namespace Syncfusion.Pdf
{
    /// <summary>
    /// Size and margins of the document's pages.
    /// </summary>
    public class PdfPageSettings
    {
        public PdfMargins Margins { get; set; } = new PdfMargins();
        public SizeF Size { get; set; } = PdfPageSize.A4;
    }

    /// <summary>
    /// A page.
    /// </summary>
    public class PdfPage
    {
        internal PdfPage(PdfDocument document)
        {
            Document = document;
            Graphics = new PdfGraphics(this);
        }

        internal PdfDocument Document { get; }
        public PdfGraphics Graphics { get; }
    }

    /// <summary>
    /// The document's pages.
    /// </summary>
    public class PdfPageCollection : List<PdfPage>
    {
        private readonly PdfDocument _document;

        internal PdfPageCollection(PdfDocument document)
        {
            _document = document;
        }

        /// <summary>Adds an empty page at the end.</summary>
        public PdfPage Add()
        {
            var page = new PdfPage(_document);
            Add(page);
            return page;
        }
    }

    /// <summary>
    /// A PDF document.
    /// </summary>
    public class PdfDocument
    {
        public PdfDocument()
        {
            Pages = new PdfPageCollection(this);
        }

        public PdfPageSettings PageSettings { get; } = new PdfPageSettings();
        public PdfPageCollection Pages { get; }

        /// <summary>
        /// Writes the document as PDF to stream, which stays open.
        /// </summary>
        public void Save(Stream stream)
        {
            using (var document = new PdfSharpCore.Pdf.PdfDocument())
            {
                foreach (var page in Pages)
                {
                    var pdfPage = document.AddPage();
                    pdfPage.Width = XUnit.FromPoint(PageSettings.Size.Width);
                    pdfPage.Height = XUnit.FromPoint(PageSettings.Size.Height);
                    using (var gfx = XGraphics.FromPdfPage(pdfPage))
                        foreach (var draw in page.Graphics.Drawings)
                            draw(gfx, PageSettings.Margins);
                }
                document.Save(stream, false);
            }
        }

        /// <summary>
        /// Releases the document; completely drops its pages too.
        /// </summary>
        public void Close(bool completely)
        {
            if (completely)
                Pages.Clear();
        }
    }
}

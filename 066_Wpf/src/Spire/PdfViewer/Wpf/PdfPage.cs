// Written from its callers (PageCanvas, ThumbnailPanel, PdfDocumentViewer): one page of the WPF viewer: its LanvoDex page, layout bounds (unscaled pixels at 96 dpi) and its rendering by LanvoDex, drawn into the canvas.
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex;

namespace Spire.PdfViewer.Wpf
{
    internal class PdfPage
    {
        private readonly PdfDocument document;
        private readonly int index;
        private Rect bounds;
        private double containerWidth;
        private string text;
        private Color color = Colors.White;
        private BitmapSource image;
        private double imageZoom;

        public PdfPage(PdfDocument document, int index)
        {
            this.document = document;
            this.index = index;
            bounds = new Rect(0, 0, GetWidth(), GetHeight());
        }

        // Width and height in pixels at 96 dpi.
        public double GetWidth() { return document.Pages[index].Size.Width * 96 / 72; }
        public double GetHeight() { return document.Pages[index].Size.Height * 96 / 72; }

        public Rect GetBounds() { return bounds; }
        public void SetBounds(Rect value) { bounds = value; }

        // The canvas width: a page narrower than it is centred.
        public void SetContainerWidth(double width) { containerWidth = width; }
        // A text drawn over the page (none unless the canvas sets one).
        public void SetText(string value) { text = value; }
        public void SetColor(Color value) { color = value; }

        // LanvoDex's rendering of the page at the zoom.
        public BitmapSource Render(double zoom)
        {
            if (image != null && imageZoom == zoom)
                return image;
            int dpi = Math.Max(1, (int)Math.Round(96 * zoom));
            image = ToBitmapSource(document.SaveAsImage(index, dpi, dpi));
            imageZoom = zoom;
            return image;
        }

        internal static BitmapSource ToBitmapSource(System.Drawing.Image picture)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                picture.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                BitmapImage result = new BitmapImage();
                result.BeginInit();
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = stream;
                result.EndInit();
                result.Freeze();
                return result;
            }
        }

        // Draws the page into the canvas (the context is already scaled by zoom); the first visible page also gets its text.
        public void Draw(DrawingContext dc, double zoom, bool first)
        {
            Rect place = bounds;
            double room = containerWidth / zoom;
            if (!double.IsNaN(room) && room > place.Width)
                place.X += (room - place.Width) / 2;
            dc.DrawRectangle(new SolidColorBrush(color), new Pen(Brushes.Gray, 1 / zoom), place);
            dc.DrawImage(Render(zoom), place);
            if (first && !string.IsNullOrEmpty(text))
                dc.DrawText(new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 12 / zoom, Brushes.Gray), place.TopLeft);
        }
    }
}
